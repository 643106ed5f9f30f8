/*
 * Walks the registration screens: e-mail registration from an e-mail-only distro, two-step phone
 * registration with an SMS code, the dial-code selector, the password eye toggles and the resend
 * countdown. Tests reach the screens through OpenEmailOnlyWindow or OpenPhoneRegister, fill fields
 * by path, and read results from the UI and from server.State, which records sent codes and
 * accounts. Dispose logs everyone out so the next window starts at login. The SMS cooldown lives
 * on between tests and is shared with other hidden screens, so OpenPhoneRegister waits it out with
 * FastForwardUntil before a test touches the send button.
 */
using System.Linq;
using BraroNia.Backend;
using BraroNia.Services.Accounts;
using BraroNia.Services.Accounts.Sdk;
using CoreKit.Config;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>Registering by e-mail and by phone, the dial-code selector, the password eye and the resend countdown.</summary>
    public class ScreensRegisterTests : ScreenTests
    {
        /// <summary>
        /// Reg and LoginView are the two sub-views of the e-mail panel. Step1 and Step2 are the
        /// phone panel's SMS step and password step, and Selector is the dial-code picker inside
        /// step 1.
        /// </summary>
        const string Reg = "EmailLoginRegisteView/EmailLoginRegisteContent/RegisteView/", LoginView = "EmailLoginRegisteView/EmailLoginRegisteContent/LoginView/";
        const string Step1 = "PhoneRegisteView/TwoStepRegiste/Step1/", Step2 = "PhoneRegisteView/TwoStepRegiste/Step2/";
        const string Selector = Step1 + "PhoneCodeSelector/";

        public override void Dispose()
        {
            AccountSdkController.LogoutAll(); // the next test starts signed out
            base.Dispose();
        }

        /// <summary>A distro that logs in by e-mail only: its default panel is the e-mail login/register view.</summary>
        void OpenEmailOnlyWindow()
        {
            Boot();
            Config.Distro.GrantTypes.GetPasswordAuth().AllowLogin = PasswordAuthAccountType.Email;
            // The SDK is bootstrapped again on the core that Boot set up, after the grant change,
            // so the window this Login opens is built with the e-mail-only setting.
            Sdk = AccountSdk.Bootstrap(new AccountSdkConfig { Core = AccountStateManager.Instance.Core, Config = Config });
            Sdk.Login().Subscribe();
            Engine.Frame();
            // The e-mail panel's register button shows that this panel, and not the tabbed view,
            // opened.
            Assert.True(Shown(LoginView + "RegisteViewBtn"));
        }

        void OpenPhoneRegister()
        {
            // Boot's default distro opens the tabbed login view, whose register button leads to
            // the phone register panel.
            Boot().Login().Subscribe();
            Engine.Frame();
            Click("AccountLoginView/SundryContent/GotoPhoneRegisteViewBtn");
            Assert.True(Shown(Step1 + "PhoneNumberInputField"));
            // An earlier test's code leaves a minute's cooldown, which the screen restores: let it pass.
            FastForwardUntil(() => Btn(Step1 + "SendSmsBtn").interactable, "the send button is free");
        }

        /// <summary>The countdowns run on scaled game time: a fast-forwarded clock ends a minute quickly.</summary>
        static void FastForwardUntil(System.Func<bool> condition, string what)
        {
            // At a scale of 100, the 60 s cooldown passes in about 0.6 s of real time. The finally
            // block restores the scale even when Until throws, so a failed wait does not leave
            // later tests running fast.
            Time.timeScale = 100;
            try { Until(condition, what); }
            finally { Time.timeScale = 1; }
        }

        static void Tick(string toggle)
        {
            Click(toggle);
            // The assertion runs after the click, so a toggle that was already on, and is now off,
            // fails here and not later as a consent error.
            Assert.True(Node(toggle).GetComponent<Toggle>().isOn);
        }
        static Button Btn(string path) => Node(path).GetComponent<Button>();
        /// <summary>
        /// Password masks the text and Standard shows it, which is how the eye buttons are checked.
        /// </summary>
        static TMP_InputField.ContentType Content(string path) => Node(path).GetComponent<TMP_InputField>().contentType;

        void SendSms()
        {
            // Sends a code for the default number. Consent is ticked first, Confirm answers the
            // confirmation that the send raises, and the button turning non-interactable marks the
            // start of the cooldown.
            Type(Step1 + "PhoneNumberInputField", Phone);
            Tick(Step1 + "PrivacyTog");
            Click(Step1 + "SendSmsBtn");
            Confirm();
            Until(() => !Btn(Step1 + "SendSmsBtn").interactable, "the send button waits");
        }

        [Fact]
        public void RegisterByEmailThenLogIn()
        {
            OpenEmailOnlyWindow();
            Click(LoginView + "RegisteViewBtn");
            // The register sub-view takes the place of the login one inside the same panel.
            Assert.True(Shown(Reg + "RegisteBtn") && !Shown(LoginView + "LoginBtn"));
            Type(Reg + "RegisteEmailContent/RegisteEmailInputField", Email);
            Type(Reg + "RegistePasswordContent/RegistePasswordInputField", Password);
            Type(Reg + "RegisteConfirmPasswordInputField", Password);
            Tick(Reg + "PrivacyTog");
            Click(Reg + "RegisteBtn");
            // A successful registration returns to the login sub-view with the address already in
            // its field, so only the password is typed next.
            Until(() => Shown(LoginView + "LoginBtn"), "back on the login sub-view");
            Assert.Equal(Email, Node(LoginView + "LoginEmailInputField").GetComponent<TMP_InputField>().text);

            // The player follows the link of the mail the server sent.
            server.State.Accounts.ConfirmEmail(Email, server.State.Accounts.LastCode(Email, CodePurposes.ConfirmRegistration));
            Type(LoginView + "LoginPasswordInputField", Password);
            Tick(LoginView + "PrivacyTog");
            Click(LoginView + "LoginBtn");
            Until(() => AccountStateManager.Instance.HasLoggedIn && !Shown("EmailLoginRegisteView"), "logged in, panel closed");
        }

        [Fact]
        public void EmailRegisterRefusesBadInputWithItsOwnMessages()
        {
            OpenEmailOnlyWindow();
            // Registration is switched off in the shared Config after the window is open. The
            // register button reads the setting on click, shows the closed toast and stays on
            // login.
            Config.Distro.GrantTypes.GetPasswordAuth().AllowRegister.Disabled = true;
            Click(LoginView + "RegisteViewBtn");
            Until(() => Toasted("注册功能暂时关闭"), "registration switched off");
            Assert.False(Shown(Reg + "RegisteBtn"));
            Config.Distro.GrantTypes.GetPasswordAuth().AllowRegister.Disabled = false;
            Click(LoginView + "RegisteViewBtn");
            Type(Reg + "RegisteEmailContent/RegisteEmailInputField", "not-an-email");
            Type(Reg + "RegistePasswordContent/RegistePasswordInputField", Password);
            Type(Reg + "RegisteConfirmPasswordInputField", Password);
            // Consent is checked before the address format: the first click with a bad address
            // only blinks the red frame, and the format toast comes after ticking.
            Click(Reg + "RegisteBtn");
            Until(() => Shown(Reg + "PrivacyTog/Background_Red"), "no consent: the red frame blinks");
            Tick(Reg + "PrivacyTog");
            Click(Reg + "RegisteBtn");
            Until(() => Toasted("邮箱格式不正确，请输入正确的邮箱格式"), "bad e-mail");

            Type(Reg + "RegisteEmailContent/RegisteEmailInputField", Email);
            // With a valid address, a differing confirmation marks both password fields with
            // DiffImage. The empty SentCodes shows that none of the refused attempts got as far as
            // sending a code.
            Type(Reg + "RegisteConfirmPasswordInputField", "abcd12345");
            Click(Reg + "RegisteBtn");
            Until(() => Toasted("两次输入密码不一致，请检查密码"), "passwords differ");
            Assert.True(Shown(Reg + "RegistePasswordContent/RegistePasswordInputField/DiffImage"));
            Assert.True(Shown(Reg + "RegisteConfirmPasswordInputField/DiffImage"));
            Assert.Empty(server.State.Accounts.SentCodes);
        }

        [Fact]
        public void ShowAndHideThePasswordText()
        {
            OpenEmailOnlyWindow();
            Click(LoginView + "RegisteViewBtn");
            // The main field's eye drives both fields: NotSee reveals both, See masks both, and
            // the two icons swap visibility.
            const string Pwd = Reg + "RegistePasswordContent/RegistePasswordInputField", Confirm = Reg + "RegisteConfirmPasswordInputField";
            Assert.Equal(TMP_InputField.ContentType.Password, Content(Pwd));
            Click(Reg + "RegistePasswordContent/NotSee");
            Assert.Equal(TMP_InputField.ContentType.Standard, Content(Pwd));
            Assert.Equal(TMP_InputField.ContentType.Standard, Content(Confirm));
            Assert.True(Shown(Reg + "RegistePasswordContent/See") && !Shown(Reg + "RegistePasswordContent/NotSee"));
            Click(Reg + "RegistePasswordContent/See");
            Assert.Equal(TMP_InputField.ContentType.Password, Content(Confirm));
            Assert.True(Shown(Reg + "RegistePasswordContent/NotSee"));

            // ExitBtn leaves the register sub-view for the login one, whose own eye pair is then
            // checked on its password field.
            Click("EmailLoginRegisteView/Title/ExitBtn");
            Click(LoginView + "NotSee");
            Assert.Equal(TMP_InputField.ContentType.Standard, Content(LoginView + "LoginPasswordInputField"));
            Click(LoginView + "See");
            Assert.Equal(TMP_InputField.ContentType.Password, Content(LoginView + "LoginPasswordInputField"));
        }

        [Fact]
        public void RegisterByPhoneInTwoSteps()
        {
            OpenPhoneRegister();
            SendSms();
            // The code goes to the number with the default +86 dial code in front.
            Assert.Equal("+86 " + Phone, server.State.Accounts.SentCodes.Last().Target);
            Type(Step1 + "SmsInputField", "000000");
            Click(Step1 + "ConfirmSmsBtn");
            // The condition never holds, so this only runs half a second, giving a reply to the
            // wrong code time to arrive before the test checks that step 1 is still up.
            Engine.RunUntil(() => false, 0.5);
            Assert.False(Shown(Step2 + "PasswordInputField"), "a wrong code keeps step 1");

            Type(Step1 + "SmsInputField", server.State.Accounts.LastCode("+86 " + Phone));
            Click(Step1 + "ConfirmSmsBtn");
            Until(() => Shown(Step2 + "PasswordInputField"), "step 2");
            Type(Step2 + "PasswordInputField", Password);
            // Mismatched passwords mark both step-2 fields and keep the player on step 2 until
            // they match.
            Type(Step2 + "ConfirmPasswordInputField", "abcd12345");
            Click(Step2 + "SetPasswordBtn");
            Until(() => Toasted("两次输入密码不一致，请检查密码"), "passwords differ");
            Assert.True(Shown(Step2 + "PasswordInputField/DiffImage") && Shown(Step2 + "ConfirmPasswordInputField/DiffImage"));
            Type(Step2 + "ConfirmPasswordInputField", Password);
            Click(Step2 + "SetPasswordBtn");
            // Setting the password closes the phone panel back to the login view, and the server
            // now holds the chosen password under the prefixed number.
            Until(() => !Shown("PhoneRegisteView") && Shown("AccountLoginView"), "back to login");
            Assert.Equal(Password, server.State.Accounts.FindByPhone("+86 " + Phone).Password);
        }

        [Fact]
        public void PhoneRegisterRefusesABadNumber()
        {
            OpenPhoneRegister();
            Config.Distro.GrantTypes.GetPasswordAuth().AllowRegister.Disabled = true;
            // The checks come in order: the registration switch, then consent, then number format.
            // Each one is reached by fixing the one before, and no step sends a code.
            Click(Step1 + "SendSmsBtn");
            Until(() => Toasted("注册功能暂时关闭"), "registration switched off");
            Config.Distro.GrantTypes.GetPasswordAuth().AllowRegister.Disabled = false;
            Click(Step1 + "SendSmsBtn");
            Until(() => Shown(Step1 + "PrivacyTog/Background_Red"), "no consent: the red frame blinks");
            Type(Step1 + "PhoneNumberInputField", "12345");
            Tick(Step1 + "PrivacyTog");
            Click(Step1 + "SendSmsBtn");
            Until(() => Toasted("手机号格式不正确，请输入正确的手机号格式"), "bad number");
            Assert.Empty(server.State.Accounts.SentCodes);
        }

        [Fact]
        public void PickACountryDialCode()
        {
            OpenPhoneRegister();
            Assert.Equal("+86", Text(Selector + "FirstLevelView/SelectedPhoneCodeText"));
            Click(Selector + "FirstLevelView");
            Assert.True(Shown(Selector + "SecondLevelView"));
            Transform Row(int i) => Node(Selector + "SecondLevelView/ScrollViewEx/Viewport/Content").transform.GetChild(i);
            // Counts the Buttons under the list content, that is, the entries left after
            // filtering; this config yields two.
            int Rows() => Node(Selector + "SecondLevelView/ScrollViewEx/Viewport/Content").GetComponentsInChildren<Button>().Length;
            Assert.Equal(2, Rows());

            // A text search and a dial-code search each narrow the list to the +84 row. One Frame
            // lets the filtered list rebuild before the rows are counted.
            Type(Selector + "SecondLevelView/Header/SearchBar/InputField", "viet");
            Engine.Frame();
            Assert.Equal(1, Rows());
            Assert.Equal("+84", Row(0).Find("PhoneCodeText").GetComponent<TMP_Text>().text);
            Click(Selector + "SecondLevelView/Header/SearchBar/ClearButton");
            Assert.Equal(2, Rows());
            Type(Selector + "SecondLevelView/Header/SearchBar/InputField", "+84");
            Engine.Frame();
            // The row's ItemButton is clicked directly, and the assertion requires the click to be
            // taken. Picking a row closes the picker and sets the shown code.
            Assert.True(UnityEngine.EventSystems.EventSystem.Click(Row(0).Find("ItemButton").gameObject));
            Assert.False(Shown(Selector + "SecondLevelView"));
            Assert.Equal("+84", Text(Selector + "FirstLevelView/SelectedPhoneCodeText"));

            Click(Selector + "FirstLevelView");
            // Closing with CloseButton keeps the code chosen before.
            Click(Selector + "SecondLevelView/Header/CloseButton");
            Assert.False(Shown(Selector + "SecondLevelView"));
            Assert.Equal("+84", Text(Selector + "FirstLevelView/SelectedPhoneCodeText"));
        }

        [Fact]
        public void TheResendButtonCountsDownThenComesBack()
        {
            OpenPhoneRegister();
            SendSms();
            // The label counts down from 60 in whole seconds. The 60-to-59 step must take about
            // one second of game time (0.5 to 1.5 s), so a label that changes every frame, or one
            // that is much too slow, fails.
            Until(() => Text(Step1 + "SendSmsBtn/Text") == "(60)秒后重新获取", "countdown label");
            // The button uses the disabled sprite during the cooldown and gets the normal one back
            // afterwards.
            Assert.Equal("btn_send_sms_disabled", Btn(Step1 + "SendSmsBtn").image.sprite.name);
            float first = Time.time;
            Until(() => Text(Step1 + "SendSmsBtn/Text") == "(59)秒后重新获取", "one second later");
            Assert.False(Btn(Step1 + "SendSmsBtn").interactable);
            Assert.InRange(Time.time - first, 0.5f, 1.5f);

            FastForwardUntil(() => Btn(Step1 + "SendSmsBtn").interactable, "enabled again");
            Assert.Equal("获取验证码", Text(Step1 + "SendSmsBtn/Text"));
            Assert.Equal("btn_send_sms", Btn(Step1 + "SendSmsBtn").image.sprite.name);
            // The hidden screens share the cooldown and get their send buttons back too.
            Assert.True(Btn("ChangeEmailView/EmailLoginRegisteContent/Content/VerificationCodeContent/SendVerificationCodeBtn").interactable);
            Assert.True(Btn("CommonPhoneVerifyView/Content/SmsContent/SendSmsBtn").interactable);
        }
    }
}
