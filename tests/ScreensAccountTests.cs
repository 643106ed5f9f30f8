using System.Linq;
using UniRx;
using BraroNia.Backend;
using BraroNia.Services.Accounts;
using BraroNia.Services.Accounts.Sdk;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>The signed-in side of the account window: the information view and the views it opens.</summary>
    public class ScreensAccountTests : ScreenTests
    {
        const string Info = "AccountInformationView/EmailLoginRegisteContent/";
        const string Buttons = "AccountInformationView/BtnContent/";
        const string Reset = "AccountChangePasswordView/Content/";
        const string Verify = "CommonPhoneVerifyView/Content/";
        const string ChangeEmail = "ChangeEmailView/EmailLoginRegisteContent/Content/";

        AccountEntry account;

        /// <summary>Opens the window, logs in through the SDK (these jobs start signed in), then opens the information view.</summary>
        void LogIn(bool withPhone)
        {
            account = server.State.Accounts.Add(phone: withPhone ? "+86 " + Phone : null, email: Email, password: Password);
            Boot().Login().Subscribe();
            Until(() => Shown("AccountLoginView"), "login panel");
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            Click("AccountInformationBtn");
            Until(() => Shown("AccountInformationView"), "info view");
        }

        static string Field(string path) => Node(path).GetComponent<TMP_InputField>().text;

        static void Confirm(string button = "AgreeBtn")
        {
            var dialog = Canvas.GetComponentsInChildren<BraroNia.Services.Accounts.Utils.UI.UIWindowDialog>().Last();
            Assert.True(EventSystem.Click(dialog.transform.Find("DialogContent/Btns/" + button).gameObject));
            Engine.Frame();
        }

        [Fact]
        public void TheInformationViewShowsTheSignedInAccount()
        {
            LogIn(withPhone: true);
            Assert.Equal(Email, Field(Info + "EmailContent/EmailInputField"));
            Assert.True(Shown(Info + "EmailContent"));
            System.Console.WriteLine("DBG phone " + Field(Info + "PhoneNumberContent/PhoneNumberInputField") + " player " + Field(Info + "PlayerIdContent/PlayerIdInputField") + Shown(Info + "PlayerIdContent") + " dev " + Field(Info + "DeviceIdContent/DeviceIdInputField"));
            Assert.Equal(account.Id.ToString(), Field(Info + "ChannelName_ChannelUidContent/ChannelName_ChannelUidInputField"));
            Assert.True(Shown(Info + "DeviceIdContent"));
            foreach (var b in new[] { "ChangeEmailBtn", "ChangePasswordBtn", "ChangePhoneBtn", "BindPhoneBtn", "LogOutBtn" })
                System.Console.WriteLine("DBG " + b + " " + Shown(Buttons + b));
        }
    }
}
