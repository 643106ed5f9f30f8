/*
 * Tests the signed-in views of the account window through the UI. Each test seeds an account in
 * the fake backend's store, logs in, then drives the views by hierarchy path with the screen
 * helpers, and checks either the fields shown or the stored account. Codes sent by SMS or mail are
 * read from the store with LastCode, so the flows finish without real delivery. The path constants
 * are prefixes joined to child names.
 */
using System;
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
        /// <summary>
        /// Each prefix is the path down to a view's content; tests append a child name to it.
        /// </summary>
        const string Info = "AccountInformationView/EmailLoginRegisteContent/";
        const string Buttons = "AccountInformationView/BtnContent/";
        const string Reset = "AccountChangePasswordView/Content/";
        const string Verify = "CommonPhoneVerifyView/Content/";
        const string ChangeEmail = "ChangeEmailView/EmailLoginRegisteContent/Content/";

        /// <summary>
        /// The store's entry for the signed-in account; tests poll its fields to see what the UI
        /// changed on the backend.
        /// </summary>
        AccountEntry account;

        /// <summary>Opens the window, logs in through the SDK (these jobs start signed in), then opens the information view.</summary>
        void LogIn(bool withPhone, bool emailValidated = true)
        {
            // The phone is stored with "+86 " in front; the checks below add or strip that prefix.
            account = server.State.Accounts.Add(phone: withPhone ? "+86 " + Phone : null, email: Email, password: Password);
            account.IsEmailValidated = emailValidated;
            OpenLoginPanel();
            // Login goes through the SDK call, not the panel, and its first tuple item must be
            // true.
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            Click("AccountInformationBtn");
            Until(() => Shown("AccountInformationView"), "info view");
        }

        void OpenLoginPanel()
        {
            Boot().Login().Subscribe();
            // Waits both for the login window clone under AccountsCanvas and for its login view to
            // be shown.
            Until(() => GameObject.Find("AccountsCanvas")?.transform.Find("LoginWindow(Clone)") != null && Shown("AccountLoginView"), "login panel");
        }

        /// <summary>Sends the reset code by SMS (confirming the dialog) and types it in.</summary>
        void TypeTheTextedResetCode()
        {
            // Confirm dismisses the dialog that appears before the SMS goes out; the code exists
            // in the store only after that.
            Click(Reset + "SendSmsContent/SendSmsBtn");
            Confirm();
            Until(() => server.State.Accounts.LastCode("+86 " + Phone) != null, "code sent");
            Type(Reset + "SendSmsContent/SmsInputField", server.State.Accounts.LastCode("+86 " + Phone));
        }

        static string Field(string path) => Node(path).GetComponent<TMP_InputField>().text;

        [Fact]
        public void TheInformationViewShowsTheSignedInAccount()
        {
            LogIn(withPhone: true);
            Assert.Equal(Email, Field(Info + "EmailContent/EmailInputField"));
            Assert.Equal("+86 " + Phone, Field(Info + "PhoneNumberContent/PhoneNumberInputField"));
            // The channel uid row shows the account's id.
            Assert.Equal(account.Id.ToString(), Field(Info + "ChannelName_ChannelUidContent/ChannelName_ChannelUidInputField"));
            Assert.True(Shown(Info + "DeviceIdContent") && Field(Info + "DeviceIdContent/DeviceIdInputField") != "");
            Assert.False(Shown(Info + "ExplainContent/Explain"));
            Assert.True(Shown(Buttons + "ChangePhoneBtn") && Shown(Buttons + "LogOutBtn"));
            // With a phone and a validated e-mail, the bind-phone, change-e-mail and bind-Google
            // buttons stay hidden.
            Assert.False(Shown(Buttons + "BindPhoneBtn") || Shown(Buttons + "ChangeEmailBtn") || Shown(Buttons + "BindGoogleBtn"));

            // A game's FixDataString is told which row each value is for.
            Func<AccountSdkController.DataType, string, string> mask = (type, value) => type == AccountSdkController.DataType.Email ? "p***@mail.example.com" : null;
            // FixDataString is static, so the handler is removed in finally before other tests
            // run.
            BraroNia.Services.Accounts.Sdk.UI.AccountInformationView.FixDataString += mask;
            try
            {
                Sdk.ShowAccountData();
                Assert.Equal("p***@mail.example.com", Field(Info + "EmailContent/EmailInputField"));
                Assert.Equal("+86 " + Phone, Field(Info + "PhoneNumberContent/PhoneNumberInputField"));
            }
            finally { BraroNia.Services.Accounts.Sdk.UI.AccountInformationView.FixDataString -= mask; }
        }

        [Fact]
        public void HoldingAnInfoButtonExplainsItsRow()
        {
            LogIn(withPhone: true);
            var info = Node(Info + "EmailContent/EmailInputField/InfoBtn");
            // Two frames of pressing are too short to count as a long touch; the explanation
            // appears only after a longer hold.
            Assert.True(EventSystem.PointerDown(info));
            Engine.Frame();
            Engine.Frame();
            Assert.False(Shown(Info + "ExplainContent/Explain"), "a tap's length is no long touch");
            Until(() => Shown(Info + "ExplainContent/Explain"), "explained once held");
            Assert.Equal("用于登录蓝橙游戏账号以及接收验证邮件", Text(Info + "ExplainContent/Explain"));
            // The icon's inner image is hidden while the explanation shows and comes back on
            // release.
            Assert.False(info.transform.Find("Image/Image").gameObject.activeSelf);
            Assert.True(EventSystem.PointerUp());
            Assert.False(Shown(Info + "ExplainContent/Explain"));
            Assert.True(info.transform.Find("Image/Image").gameObject.activeSelf);
        }

        [Fact]
        public void LogOutAfterConfirming()
        {
            LogIn(withPhone: true);
            Click(Buttons + "LogOutBtn");
            // Declining the dialog keeps the player signed in.
            Confirm("DisAgreeBtn");
            Assert.True(AccountStateManager.Instance.HasLoggedIn);
            Click(Buttons + "LogOutBtn");
            Confirm();
            Until(() => !AccountStateManager.Instance.HasLoggedIn, "logged out");
            Assert.False(Shown("AccountInformationView"));

            // The next player has no phone: a reset by phone starts from no number, not the last player's.
            server.State.Accounts.Add(email: "next@mail.example.com", password: Password);
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin("next@mail.example.com", Password)).Item1);
            Sdk.ShowAccountData();
            Click(Buttons + "ChangePasswordBtn");
            Confirm();
            Until(() => Shown("AccountChangePasswordView"), "change password view");
            Assert.Equal("", Field(Reset + "AccountInputField"));
        }

        [Fact]
        public void ChangeTheEmailWithTheMailedCode()
        {
            const string NewEmail = "other@mail.example.com";
            LogIn(withPhone: true, emailValidated: false);
            Click(Buttons + "ChangeEmailBtn");
            Until(() => Shown("ChangeEmailView"), "change e-mail view");
            Type(ChangeEmail + "NewEmailInputField", Email);
            Click(ChangeEmail + "VerificationCodeContent/SendVerificationCodeBtn");
            // Entering the current address is refused with a toast.
            Assert.True(Toasted("请修改不同的邮箱"));
            Type(ChangeEmail + "NewEmailInputField", NewEmail);
            Click(ChangeEmail + "VerificationCodeContent/SendVerificationCodeBtn");
            Until(() => server.State.Accounts.LastCode(NewEmail) != null, "code mailed");
            Type(ChangeEmail + "VerificationCodeContent/VerificationCodeInputField", server.State.Accounts.LastCode(NewEmail));
            Type(ChangeEmail + "PasswordInputField", Password);
            Click(ChangeEmail + "ChangeEmailBtn");
            Until(() => account.Email == NewEmail && !Shown("ChangeEmailView"), "e-mail changed");
        }

        /// <summary>Types a number into the phone verify view, sends the SMS (confirming the dialog), then the code and password.</summary>
        void VerifyPhone(string number)
        {
            Until(() => Shown("CommonPhoneVerifyView"), "phone verify view");
            Type(Verify + "PhoneNumberInputField", number);
            Click(Verify + "SmsContent/SendSmsBtn");
            Confirm();
            Until(() => server.State.Accounts.LastCode("+86 " + number) != null, "code sent");
            Type(Verify + "SmsContent/SmsInputField", server.State.Accounts.LastCode("+86 " + number));
            Type(Verify + "PasswordInputField", Password);
            Click(Verify + "VerifySmsCodeBtn");
            // Spaces are removed before comparing, because the store keeps "+86 " with a space and
            // the number is typed without one.
            Until(() => account.Phone?.Replace(" ", "") == "+86" + number && !Shown("CommonPhoneVerifyView"), "phone set");
        }

        [Fact]
        public void ChangeThePhoneNumber()
        {
            LogIn(withPhone: true);
            Click(Buttons + "ChangePhoneBtn");
            // Opened a second time from the corner button: one verification still sends one change.
            Until(() => Shown("CommonPhoneVerifyView"), "phone verify view");
            // The corner button reopens the information view while the verify view is open, and
            // the phone change is started again from there.
            Click("AccountInformationBtn");
            Until(() => Shown("AccountInformationView"), "info view");
            Click(Buttons + "ChangePhoneBtn");
            VerifyPhone("13900139000");
            Engine.RunUntil(() => false, 1); // time for a second change request's answer, were one sent
            // No toast in the canvas may report a failure, which a second change request would
            // cause.
            Assert.DoesNotContain(Canvas.GetComponentsInChildren<BraroNia.Services.Accounts.Utils.UI.UITempMsg>(), m => m.text.text.Contains("失败"));
        }

        [Fact]
        public void BindAPhoneNumber()
        {
            LogIn(withPhone: false, emailValidated: false);
            // Without a phone the phone row and change-phone are hidden; the unvalidated e-mail
            // shows change-e-mail.
            Assert.False(Shown(Info + "PhoneNumberContent") || Shown(Buttons + "ChangePhoneBtn"));
            Assert.True(Shown(Buttons + "ChangeEmailBtn"));
            Click(Buttons + "BindPhoneBtn");
            VerifyPhone(Phone);
        }

        [Fact]
        public void BindGoogleFromTheInformationView()
        {
            // The availability handler returns true and the click handler binds Google through the
            // SDK; both are static events, removed in finally.
            Func<bool> available = () => true;
            Action bind = () => Sdk.Bind(CoreKit.Config.UniversalSdkType.Google).Subscribe();
            SdkEvents.OnGetLegencyAvailable += available;
            SdkEvents.OnClickBindGoogle += bind;
            try
            {
                LogIn(withPhone: true);
                Assert.True(Shown(Buttons + "BindAppleBtn"));
                Click(Buttons + "BindGoogleBtn");
                // Bound once the stored Google id matches the Google agent's PlayerId.
                Until(() => account.GooglePlayOpenId == CoreKit.Agent.AgentHub.Instance.GetAccountAgent(CoreKit.Config.UniversalSdkType.Google).PlayerId, "Google bound");
            }
            finally
            {
                SdkEvents.OnGetLegencyAvailable -= available;
                SdkEvents.OnClickBindGoogle -= bind;
            }
        }

        [Fact]
        public void ChangeThePasswordFromTheInformationView()
        {
            LogIn(withPhone: true);
            Click(Buttons + "ChangePasswordBtn");
            Confirm();
            Until(() => Shown("AccountChangePasswordView"), "change password view");
            // When signed in, the account field is read-only and filled from the account.
            Assert.True(Node(Reset + "AccountInputField").GetComponent<TMP_InputField>().readOnly);
            TypeTheTextedResetCode();
            Type(Reset + "PasswordContent/PasswordInputField", "newpass123");
            Type(Reset + "ConfirmPasswordInputField", "newpass999");
            Click(Reset + "ConfirmChangePasswordBtn");
            // The mismatched confirmation marks the field with DiffImage and leaves the stored
            // password as it was.
            Until(() => Shown(Reset + "ConfirmPasswordInputField/DiffImage"), "mismatch marked");
            Type(Reset + "ConfirmPasswordInputField", "newpass123");
            Click(Reset + "ConfirmChangePasswordBtn");
            Until(() => account.Password == "newpass123" && Shown("AccountInformationView"), "password changed");
        }

        [Fact]
        public void ResetAForgottenPasswordFromTheLoginPanel()
        {
            // An account with a phone and no e-mail, reset from the login panel without signing
            // in.
            account = server.State.Accounts.Add(phone: "+86 " + Phone, password: Password);
            OpenLoginPanel();
            Click("AccountLoginView/SundryContent/GotoChangePasswordViewBtn");
            Until(() => Shown("AccountChangePasswordView"), "change password view");
            Type(Reset + "AccountInputField", Phone);
            TypeTheTextedResetCode();
            Type(Reset + "PasswordContent/PasswordInputField", "newpass123");
            Type(Reset + "ConfirmPasswordInputField", "newpass123");
            Click(Reset + "ConfirmChangePasswordBtn");
            Until(() => account.Password == "newpass123" && Shown("AccountLoginView"), "password reset");
            // After the reset, the login panel's account field holds the phone number that was
            // typed.
            Assert.Equal(Phone, Field("AccountLoginView/AccountLoginContent/AccountContent/AccountInputField"));
        }
    }
}
