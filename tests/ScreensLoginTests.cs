/*
 * Drives the account window's login panels as a player would, and checks what the screens show and
 * what the test server and the shared SdkCache end up holding. Each test seeds server.State with
 * an account and calls Open, which can change the GameConfig or the cache before the window
 * exists. It then types and clicks through LogIn and waits in SignedIn until the login has fully
 * finished. Open and Dispose both blank the remembered account and password, because the cache
 * outlives a test and leftovers would prefill fields or sign in the next window on their own. Node
 * paths are built from the Tab and Mail prefixes, so renaming a prefab node breaks every test that
 * reaches it.
 */
using System;
using System.Linq;
using BraroNia.Services.Accounts;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Utils;
using CoreKit.Config;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>The login panels as a player uses them: phone and e-mail tabs, the e-mail panel, remembered accounts, consent.</summary>
    public class ScreensLoginTests : ScreenTests
    {
        /// <summary>
        /// Tab is the tabbed phone/e-mail view and Mail is the login sub-view of the separate
        /// e-mail panel. Both end in a slash so a node name can be appended directly, and LogIn
        /// tells the two apart by comparing a panel with Mail.
        /// </summary>
        const string Tab = "AccountLoginView/AccountLoginContent/", Mail = "EmailLoginRegisteView/EmailLoginRegisteContent/LoginView/";

        /// <summary>Boots (the config first changed by the test), forgets what earlier logins left in the shared cache, and opens the window.</summary>
        void Open(Action<GameConfig> config = null, Action<BraroNia.Services.Core.Libs.SdkCache> cache = null)
        {
            var core = NewCore(server);
            config?.Invoke(Config);
            // Bootstrap runs after the config hook, so the SDK is handed the changed config, for
            // example the e-mail-only grant that decides which panel opens.
            Sdk = AccountSdk.Bootstrap(new AccountSdkConfig { Core = core, Config = Config });
            ClearThrottles();
            // The cache is emptied, then the test's hook may add remembered accounts, and
            // SaveUsedAccounts stores that list before Login. The window therefore sees exactly
            // the hook's list (empty by default) and no remembered password to sign in with.
            var c = AccountStateManager.Instance.Core.Cache;
            c.LastLoginSuccessAccount = c.LastLoginSuccessPassword = "";
            c.UsedAccounts.Clear();
            cache?.Invoke(c);
            c.SaveUsedAccounts();
            // Login is only started here; the test waits on the window instead of on the returned
            // stream.
            Sdk.Login().Subscribe();
            // A session an earlier test saved is renewed first; this server refuses it and the window opens.
            Until(() => GameObject.Find("AccountsCanvas")?.transform.Find("LoginWindow(Clone)") is Transform w && w.gameObject.activeInHierarchy, "window");
            Engine.Frame(); // the first frame on screen: the dial-code selector starts
        }

        /// <summary>Leaves no saved session or remembered password behind for the windows of later tests.</summary>
        public override void Dispose()
        {
            // After a successful login, and especially after J27's automatic one, both the session
            // and the remembered pair would otherwise carry over into the next test's window.
            AccountStateManager.Instance.ExternalLogout();
            AccountStateManager.Instance.Core.Cache.LastLoginSuccessAccount = AccountStateManager.Instance.Core.Cache.LastLoginSuccessPassword = "";
            base.Dispose();
        }

        /// <summary>
        /// A property read on every poll, so Until checks the live login state and not a copy.
        /// </summary>
        static bool LoggedIn => AccountStateManager.Instance.HasLoggedIn;
        /// <summary>Signed in and the login finished (its toast shown), so nothing of it runs on into the next test.</summary>
        static void SignedIn(string what) => Until(() => LoggedIn && LastToast() == Msg("cloudsave/login_success", "登录成功"), what);
        /// <summary>
        /// Looks up a message by key with a fallback, so assertions compare against the same text
        /// the screen shows for the loaded localization.
        /// </summary>
        static string Msg(string key, string fallback) => Localization.Instance.GetNetLocalization(key, fallback);

        /// <summary>Types the account (into the shown tab's field on AccountLoginView) and password, consents if asked, taps Login.</summary>
        static void LogIn(string panel, string account, string password)
        {
            var mail = panel == Mail;
            // On the tabbed view, the account field depends on the tab that is shown. After
            // SelectEmail it is Tab + "EmailContent/AccountInputField"; otherwise it is the phone
            // tab's AccountContent field.
            Type(mail ? Mail + "LoginEmailInputField" : Tab + (Shown(Tab + "EmailContent") ? "EmailContent" : "AccountContent") + "/AccountInputField", account);
            Type(mail ? Mail + "LoginPasswordInputField" : Tab + "PasswordContent/PasswordInputField", password);
            // Consent is ticked only when the toggle exists and is off. This lets the helper work
            // when the policy is off (no toggle) and when consent was already given, where a
            // second click would clear it.
            if (Shown(panel + "PrivacyTog") && !Node(panel + "PrivacyTog").GetComponent<Toggle>().isOn) Click(panel + "PrivacyTog");
            Click(panel + "LoginBtn");
        }

        [Fact]
        public void J2_PhoneAndPassword()
        {
            // The account is stored with the +86 prefix while the player types the bare number
            // padded with spaces. The test therefore checks that input is trimmed, that the
            // selected dial code is added, and that the remembered entry is the full prefixed
            // form.
            server.State.Accounts.Add(phone: "+86 " + Phone, password: Password);
            Open();
            Assert.True(Shown(Tab + "AccountContent/AccountInputField"), "phone tab");
            LogIn(Tab, " " + Phone + " ", Password);
            SignedIn("signed in");
            Assert.False(Shown("AccountLoginView"));
            Assert.Equal("+86 " + Phone, AccountStateManager.Instance.Core.Cache.UsedAccounts[0]);
        }

        [Fact]
        public void J3_EmailTabAndEmailPanel()
        {
            server.State.Accounts.Add(email: Email, password: Password);
            Open();
            // The default grant offers an e-mail tab on the tabbed view, so once the tab is
            // switched the same LogIn path fills its field.
            Assert.True(Shown(Tab + "LoginWayContent/SelectEmail"), "e-mail tab offered");
            Click(Tab + "LoginWayContent/SelectEmail");
            LogIn(Tab, Email, Password);
            SignedIn("signed in by the e-mail tab");
            Assert.False(Shown("AccountLoginView"));
        }

        [Fact]
        public void J3_EmailOnlyGrantOpensTheEmailPanel()
        {
            server.State.Accounts.Add(email: Email, password: Password);
            // Limiting password login to e-mail makes the window open the separate e-mail panel
            // instead of the tabbed view.
            Open(c => c.Distro.GrantTypes.GetPasswordAuth().AllowLogin = PasswordAuthAccountType.Email);
            Assert.True(Shown("EmailLoginRegisteView") && !Shown("AccountLoginView"), "e-mail panel");
            // A malformed address is refused with the account-format toast, and the panel stays up
            // for the second attempt with the real address.
            LogIn(Mail, "player@mail", Password);
            Assert.Equal(Msg("cloudsave/account_invalid", "账号格式不正确"), LastToast());
            LogIn(Mail, Email, Password);
            SignedIn("signed in by the e-mail panel");
            Assert.False(Shown("EmailLoginRegisteView"));
        }

        [Fact]
        public void J4_J5_PickARememberedAccountAndRemoveOne()
        {
            // Three remembered entries: a bare number, a prefixed +84 number and an e-mail. The
            // phone field prefills with the first, shown in the list as "+86 " plus the number,
            // and the e-mail appears only on the e-mail tab.
            Open(cache: c => { c.UsedAccounts.Add(Phone); c.UsedAccounts.Add("+84 912345678"); c.UsedAccounts.Add(Email); });
            Assert.Equal(Phone, Node(Tab + "AccountContent/AccountInputField").GetComponent<TMP_InputField>().text);
            Click(Tab + "AccountContent/AccountDropdown");
            Click(Tab + "AccountContent/AccountDropdown/Dropdown List/Viewport/Content/Item 1: +84 912345678");
            // Picking the +84 row splits the entry: the digits go into the field and +84 goes into
            // the dial-code selector.
            Assert.Equal("912345678", Node(Tab + "AccountContent/AccountInputField").GetComponent<TMP_InputField>().text);
            Assert.Equal("+84", Text(Tab + "AccountContent/PhoneCodeSelector/FirstLevelView/SelectedPhoneCodeText"));
            Click(Tab + "LoginWayContent/SelectEmail");
            // Switching tabs prefills the e-mail field with the remembered address.
            Assert.Equal(Email, Node(Tab + "EmailContent/AccountInputField").GetComponent<TMP_InputField>().text);

            // J5: a row's remove button drops that account from the list, which opens again without it.
            Click(Tab + "LoginWayContent/SelectPhone");
            Click(Tab + "AccountContent/AccountDropdown");
            Click(Tab + "AccountContent/AccountDropdown/Dropdown List/Viewport/Content/Item 1: +84 912345678/Button");
            const string List = Tab + "AccountContent/AccountDropdown/Dropdown List/Viewport/Content";
            // Only active children are counted, so inactive objects under the list content do not
            // count as rows. One active row means that only the +84 entry is gone.
            Until(() => Shown(List) && Node(List).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) == 1, "the list opens again without it");
            Assert.True(Shown(List + "/Item 0: +86 " + Phone));
            // The dropdown's option data is checked as well as the rows on screen, so the removal
            // also holds the next time the list is built.
            Assert.Equal(new[] { "+86 " + Phone }, Node(Tab + "AccountContent/AccountDropdown").GetComponent<TMP_Dropdown>().options.Select(o => o.text));
        }

        [Fact]
        public void J26_ConsentIsAskedBeforeLogin()
        {
            server.State.Accounts.Add(phone: "+86 " + Phone, password: Password);
            Open();
            var shown = 0;
            Action policy = () => shown++;
            // The handler is removed right after the click, so later events in the same process do
            // not reach this test's counter.
            SdkEvents.OnShowPrivacyPolicy += policy;
            // The toggle's Button child opens the policy and does not tick consent, which is why
            // the login below is still refused.
            Click(Tab + "PrivacyTog/Button");
            SdkEvents.OnShowPrivacyPolicy -= policy;
            Assert.Equal(1, shown);
            Type(Tab + "AccountContent/AccountInputField", Phone);
            Type(Tab + "PasswordContent/PasswordInputField", Password);
            Click(Tab + "LoginBtn");
            // Without consent no login is made; the red frame is the only feedback, and LoggedIn
            // stays false.
            Until(() => Shown(Tab + "PrivacyTog/Background_Red"), "red frame");
            Assert.False(LoggedIn);
            Click(Tab + "PrivacyTog");
            Click(Tab + "LoginBtn");
            SignedIn("signed in after consent");
        }

        [Fact]
        public void J26_NoConsentNeededWhenThePolicyIsOff()
        {
            server.State.Accounts.Add(phone: "+86 " + Phone, password: Password);
            // With the policy kind set to None the consent toggle is not shown, and LogIn skips
            // it.
            Open(c => c.Distro.ShowPrivacyPolicy = PrivacyPolicyKind.None);
            Assert.False(Shown(Tab + "PrivacyTog"));
            LogIn(Tab, Phone, Password);
            SignedIn("signed in without consent");
        }

        [Fact]
        public void J27_AutoLoginWhenThePanelShowsAgain()
        {
            server.State.Accounts.Add(phone: "+86 " + Phone, password: Password);
            Open();
            LogIn(Tab, Phone, Password);
            SignedIn("first login");
            // Logging out leaves the credentials remembered by the first login in the cache, so a
            // fresh Login signs in without typing. Dispose clears them afterwards.
            Sdk.Logout(isNeedWarning: false);
            Until(() => !LoggedIn, "logged out");
            Sdk.Login().Subscribe();
            SignedIn("signed in again without typing");
        }

        [Fact]
        public void J28_UnknownAccountIsOfferedRegistration()
        {
            // No account is seeded, so the e-mail login fails and a dialog offers registration,
            // which Confirm accepts.
            Open();
            Click(Tab + "LoginWayContent/SelectEmail");
            LogIn(Tab, Email, Password);
            Confirm();
            // The register button then opens the e-mail register sub-view, carrying over the
            // address typed in the login attempt.
            Click("AccountLoginView/SundryContent/GotoPhoneRegisteViewBtn");
            Assert.True(Shown("EmailLoginRegisteView/EmailLoginRegisteContent/RegisteView"), "e-mail register");
            Assert.Equal(Email, Node("EmailLoginRegisteView/EmailLoginRegisteContent/RegisteView/RegisteEmailContent/RegisteEmailInputField").GetComponent<TMP_InputField>().text);
        }

        [Fact]
        public void EmptyOrMalformedFieldsAreRefusedWithTheScreensMessage()
        {
            server.State.Accounts.Add(phone: "+86 " + Phone, password: Password);
            Open();
            // Each case retypes both fields and reads the newest toast. An empty account and a
            // short account share the account-format message, while a short password and an
            // all-blank password each get their own message. Nothing signs in.
            LogIn(Tab, "", Password);
            Assert.Equal(Msg("cloudsave/account_invalid", "账号格式不正确"), LastToast());
            LogIn(Tab, "12345", Password);
            Assert.Equal(Msg("cloudsave/account_invalid", "账号格式不正确"), LastToast());
            LogIn(Tab, Phone, "abc");
            Assert.Equal(Msg("cloudsave/pass_short", "密码长度过短，至少需要6位"), LastToast());
            LogIn(Tab, Phone, "   ");
            Assert.Equal(Msg("cloudsave/password_cannot_contain_blank", "密码格式错误，请确保密码中不含空格"), LastToast());
            Assert.False(LoggedIn);
        }
    }
}
