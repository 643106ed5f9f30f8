/*
 * Drives the account SDK's session flows through the screen-test base, which starts the backend
 * server and supplies the shared Config, Sdk and UI helpers. Each test calls FreshStart and then
 * Start, which builds a new core on that server, lets the test change the shared config,
 * bootstraps the SDK from the builder's output and clears the click throttles. Calling Start a
 * second time acts as a restart on the same cache, which is how the saved-session test works.
 * SdkEvents handlers are static, so every test that subscribes removes its handler in a finally
 * block. Dispose logs out and blanks the remembered credentials so the next test does not inherit
 * a session.
 */
using System;
using BraroNia.Services.Accounts;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Features.Accounts;
using CoreKit.Config;
using UniRx;
using UnityEngine;
using static Program.Tests.TestHost;
using Cache = BraroNia.Services.Accounts.Utils.Cache;

namespace Program.Tests
{
    /// <summary>The account SDK's session calls, bootstrapped as AddAccountsIntegration does (builder overload too).</summary>
    public class AccountSdkSessionTests : ScreenTests
    {
        /// <summary>
        /// Read on every use rather than stored, so after a second Start it refers to whatever
        /// AccountStateManager.Instance is then.
        /// </summary>
        static AccountStateManager State => AccountStateManager.Instance;

        /// <summary>Bootstraps as AddAccountsIntegration(Action&lt;AccountSdkConfigBuilder&gt;) does, the config first changed by the test.</summary>
        AccountSdk Start(Action<AccountSdkConfigBuilder> build, Action<GameConfig> config = null)
        {
            var core = NewCore(server);
            // The config is changed before Build so that added or removed grant types are part of
            // the config the SDK is bootstrapped with.
            config?.Invoke(Config);
            Sdk = AccountSdk.Bootstrap(new AccountSdkConfig { Core = core, Config = AccountSdkConfigBuilder.Build(Config, build) });
            // Cleared after bootstrapping; otherwise logins from earlier tests count towards the
            // lock that TheThirdRapidLoginIsRefused triggers on its third login.
            ClearThrottles();
            return Sdk;
        }

        public override void Dispose()
        {
            State?.ExternalLogout();
            // The chained assignment blanks both the remembered account and password. A later
            // bootstrap or default login then has no credential to reuse.
            if (State != null) State.Core.Cache.LastLoginSuccessAccount = State.Core.Cache.LastLoginSuccessPassword = "";
            base.Dispose();
        }

        [Fact]
        public void BootstrapSetsUpTheCanvasAndHooksAndRestoresTheSavedSession()
        {
            server.State.Accounts.Add(email: Email, password: Password);
            // Counts OnInitialized raises; each Start must add exactly one, as the later check for
            // 2 shows.
            var initialized = 0;
            Action onInit = () => initialized++;
            SdkEvents.OnInitialized += onInit;
            try
            {
                FreshStart();
                // Email as the password account type yields the email-only login plane and makes
                // the email profile field Required.
                Start(b => b.UsePasswordAuthAccountType(PasswordAuthAccountType.Email));
                Assert.Equal(1, initialized);
                Assert.NotNull(GameObject.Find("AccountsCanvas"));
                Assert.Equal(LoginPlaneType.EmailOnly, State.State.View.LoginPlaneType);
                Assert.Equal(EditableKind.Required, State.Config.Distro.Profiles.Email.Editable);
                CommonUiUtil.ShowMsg(AccountSdkController.ShowLoadingTransformParent, "hello");
                // The toast only appears after a frame has run.
                Engine.Frame();
                Assert.Equal("hello", LastToast());

                Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
                var token = State.State.Session.Token;
                Assert.False(string.IsNullOrEmpty(token));

                // A second bootstrap with the default builder plays the next app start on the same
                // cache.
                var sdk = Start(b => { });
                Assert.Equal(2, initialized);
                Assert.True(sdk.HasSession());
                // The saved session is restored (HasSession and the token in both state and core
                // context) but not yet logged in; Renew confirms it and loads the user.
                Assert.False(State.HasLoggedIn);
                Assert.Equal(token, State.State.Session.Token);
                Assert.Equal(token, State.Core.Context.Token);
                Assert.True(Await(sdk.Renew()).IsOk());
                Assert.Equal(Email, State.State.User.Email);
            }
            finally { SdkEvents.OnInitialized -= onInit; }
        }

        [Fact]
        public void LoginAsGuestKeepsItsGuestAccount()
        {
            FreshStart();
            // Guest login is only accepted when the distro lists a Guest grant type, so one is
            // added before the build.
            var sdk = Start(b => { }, c => c.Distro.GrantTypes.Add(new NativeAuthGrantType { Type = "Guest" }));
            var first = Await(sdk.Login(UniversalSdkType.Guest));
            Assert.True(first.IsOk());
            var id = State.State.User.Id;
            Assert.Equal(UniversalSdkType.Guest, State.State.Session.LoginBy);
            // The guest id the server gave this account is cached per distro id, and the next
            // guest login reuses it.
            Assert.Equal(server.State.Accounts.FindById(id).GuestId, Cache.GetGuestId(State.Core.Cache, State.Core.Context.DistroId));
            sdk.Logout(null, false);
            Assert.True(Await(sdk.Login(UniversalSdkType.Guest)).IsOk());
            // Same user id after logging out and back in shows the cached guest id was sent again
            // instead of a new guest being created.
            Assert.Equal(id, State.State.User.Id);
        }

        [Fact]
        public void AGuestLoginIsRefusedWhereTheGameAllowsNone()
        {
            FreshStart();
            var result = Await(Start(b => { }).Login(UniversalSdkType.Guest));
            // With no Guest grant type in the config, the call fails with InvalidArgument and no
            // session is set up.
            Assert.Equal(AccountSdk.LoginErrorCode.InvalidArgument, result.Error.Error);
            Assert.False(State.HasLoggedIn);
        }

        [Fact]
        public void LoginBraroNiaFallsBackToThePasswordWindowWithoutOneKey()
        {
            server.State.Accounts.Add(phone: "+86 " + Phone, password: Password);
            FreshStart();
            // With the Password grant removed, one-key login is not accepted for BraroNia.
            Start(b => { }, c => c.Distro.GrantTypes.RemoveAll(g => g.Type == "Password"));
            Assert.False(State.AcceptOneKeyLoginType(UniversalSdkType.BraroNia), "no Password grant, no one-key login");
            var sdk = Start(b => b.UsePasswordAuthAccountType(PasswordAuthAccountType.Phone),
                c => ((PasswordAuthGrantType)c.Distro.GrantTypes.GetPasswordAuth()).EnableOneKeyLogin = true);
            // Kept as a task so the test can drive the window while the login is still pending.
            var login = sdk.Login(UniversalSdkType.BraroNia).ToTask();
            Until(() => Window != null && Window.gameObject.activeInHierarchy, "the password window");
            // One-key auth is unsupported in this environment, so the login falls back to the
            // password window.
            Assert.False(OneKeyAuth.IsSupported);
            Assert.False(login.IsCompleted);
            const string Tab = "AccountLoginView/AccountLoginContent/";
            // The field takes the number without its prefix; the stored user phone is "+86 " plus
            // the number, as the last check shows.
            Type(Tab + "AccountContent/AccountInputField", Phone);
            Type(Tab + "PasswordContent/PasswordInputField", Password);
            // Clicked only when shown and off, because a click toggles it and would switch an
            // already accepted box off.
            if (Shown(Tab + "PrivacyTog") && !Node(Tab + "PrivacyTog").GetComponent<UnityEngine.UI.Toggle>().isOn) Click(Tab + "PrivacyTog");
            Click(Tab + "LoginBtn");
            Assert.True(Await(login).IsOk());
            Assert.True(State.HasLoggedIn);
            Assert.Equal("+86 " + Phone, State.State.User.Phone);
        }

        [Fact]
        public void TheThirdRapidLoginIsRefused()
        {
            server.State.Accounts.Add(email: Email, password: Password);
            FreshStart();
            Start(b => { });
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            // The first two logins pass; the third within the throttle window is refused with the
            // localized frequency message, whose second argument is only the fallback text.
            var (ok, message) = Await(AccountSdkController.EmailOrPhoneLogin(Email, Password));
            Assert.False(ok);
            Assert.Equal(Localization.Instance.GetNetLocalization("cloudsave/operate_too_ofen", "操作频繁，请稍后重试"), message);
            // Cleared again so the lock does not reach later tests.
            ClearThrottles();
        }

        [Fact]
        public void LogoutProfileAndLanguage()
        {
            server.State.Accounts.Add(email: Email, password: Password);
            FreshStart();
            var sdk = Start(b => { });
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);

            // Changed only locally: Local mode returns this value while the default mode fetches
            // the server's copy.
            State.State.User.Email = "local@mail.example.com";
            Assert.Equal("local@mail.example.com", Await(sdk.GetUserProfile(AccountSdk.GetUserProfileMode.Local)).User.Email);
            Assert.Equal(Email, Await(sdk.GetUserProfile()).User.Email);

            // The header collection of the HTTP client that the core sends requests with, checked
            // for the language and authorization headers.
            var headers = State.Core.Client.Client.AsHttpClient().DefaultRequestHeaders;
            try
            {
                sdk.SwitchLanguage(SystemLanguage.ChineseSimplified);
                // ChineseSimplified is stored as "Chinese" in the context and sent in the
                // x-game-lang header.
                Assert.Equal("Chinese", State.Core.Context.GameLang);
                Assert.Equal(new[] { "Chinese" }, headers.GetValues("x-game-lang"));
                Assert.Equal("登录成功", Localization.Instance.GetNetLocalization("cloudsave/login_success", "Signed in"));
            }
            finally { sdk.SwitchLanguage("English"); }
            Assert.Equal(new[] { "English" }, headers.GetValues("x-game-lang"));
            Assert.Equal("Signed in", Localization.Instance.GetNetLocalization("cloudsave/login_success", "Signed in"));

            bool? loggedOut = null;
            Action<bool> onLogout = e => loggedOut = e;
            SdkEvents.LogoutAction += onLogout;
            // The handler records the value LogoutAction is raised with; it is removed even if
            // Logout throws.
            try { sdk.Logout(null, false); }
            finally { SdkEvents.LogoutAction -= onLogout; }
            Assert.True(loggedOut);
            Assert.False(State.HasLoggedIn);
            // Logout empties the context token, drops the Authorization header and deletes the
            // cached SDK state, so no session can be restored afterwards.
            Assert.Equal("", State.Core.Context.Token);
            Assert.Null(headers.Authorization);
            Assert.False(sdk.HasSession());
            Assert.Null(Cache.GetSdkStateCache(State.Core.Cache));
        }
    }
}
