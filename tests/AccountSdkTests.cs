/*
 * Tests the account controller's register, login, password-reset, binding, channel-login and renew
 * jobs, each test instance starting its own backend server and stopping it in Dispose. Boot
 * bootstraps the SDK on a new core with the shared Config, clears throttles and returns the
 * current AccountStateManager; a second Boot plays a restart on the same cache. Verification codes
 * are not delivered anywhere: the tests read the last code the server generated for a phone or
 * mail address and pass it back, or confirm mail links directly on the server state. Assertions
 * check both the controller's (ok, message) result and the server's account records.
 */
using System;
using BraroNia.Backend;
using BraroNia.Services.Accounts;
using BraroNia.Services.Accounts.Sdk;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>The account SDK's own calls, bootstrapped as AddAccountsIntegration does, on the backend stand-in.</summary>
    public class AccountSdkTests : IDisposable
    {
        /// <summary>
        /// The phone carries its "+86 " prefix, the form the server stores and the national phone
        /// check accepts.
        /// </summary>
        const string Phone = "+86 13800138000", Email = "player@mail.example.com", Password = "abcd1234";
        readonly BackendServer server = BackendServer.Start();
        /// <summary>
        /// Set by Boot; only the channel-login and renew tests call it directly.
        /// </summary>
        AccountSdk sdk;

        public void Dispose() => server.Dispose();

        AccountStateManager Boot()
        {
            sdk = AccountSdk.Bootstrap(new AccountSdkConfig { Core = NewCore(server), Config = Config });
            // Cleared after each bootstrap so repeated logins inside one test are not locked by
            // the throttle.
            ClearThrottles();
            return AccountStateManager.Instance;
        }

        [Fact]
        public void RegisterByPhoneWithTheSentCode()
        {
            var state = Boot();
            // The server records the code it issues; the test reads it back instead of receiving
            // an SMS.
            Assert.True(Await(new PasswordAuthService().SendSmsCode(Phone, null)).Item1);
            var code = server.State.Accounts.LastCode(Phone);
            // A malformed number is refused before registering, with the localized invalid-account
            // text.
            var (ok, message) = Await(AccountSdkController.PhoneRegiste("12ab", code, Password, Password));
            Assert.False(ok);
            Assert.Equal(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/account_invalid", "账号格式不正确"), message);
            Assert.True(Await(AccountSdkController.PhoneRegiste(Phone, code, Password, Password)).Item1);
            Assert.NotNull(server.State.Accounts.FindByPhone(Phone));
        }

        [Fact]
        public void LogInByPhoneAndByEmailThenLogOut()
        {
            var account = server.State.Accounts.Add(phone: Phone, password: Password);
            server.State.Accounts.Add(email: Email, password: Password);
            var state = Boot();
            // The process time zone is saved so it can be restored even if the login fails.
            var zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                // The account's creation instant is the same wherever the device's clock is set.
                Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
                // TimeZoneInfo caches the local zone, so it must be cleared after changing TZ and
                // again after restoring it.
                TimeZoneInfo.ClearCachedData();
                Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Phone, Password)).Item1);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
            // Compared as Unix seconds, which do not depend on the zone, so the zone change must
            // not shift the instant.
            Assert.Equal(account.CreatedAt.ToUnixTimeSeconds(), state.State.User.CreatedAt.ToUnixTimeSeconds());
            Assert.True(state.HasLoggedIn);
            // LogoutAll returns its result directly, without a task to await.
            Assert.True(AccountSdkController.LogoutAll().Item1);
            Assert.False(state.HasLoggedIn);
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            Assert.True(state.HasLoggedIn);
            // An email login is recorded as UsernamePassword.
            Assert.Equal(CoreKit.Config.UniversalSdkType.UsernamePassword, state.State.Session.LoginBy);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            server.State.Accounts.Add(phone: Phone, password: Password);
            var state = Boot();
            var (ok, message) = Await(AccountSdkController.EmailOrPhoneLogin(Phone, "wrong1234"));
            Assert.False(ok);
            // Refusal must carry a non-empty message and leave the state logged out.
            Assert.False(string.IsNullOrEmpty(message));
            Assert.False(state.HasLoggedIn);
        }

        [Fact]
        public void ResetPasswordByPhone()
        {
            server.State.Accounts.Add(phone: Phone, password: Password);
            Boot();
            Assert.True(Await(new PasswordAuthService().SendSmsCode(Phone, null)).Item1);
            var code = server.State.Accounts.LastCode(Phone);
            // The new password is passed twice as password and confirmation, together with the SMS
            // code.
            Assert.True(Await(AccountSdkController.PhoneChangePassword(Phone, "newpass123", "newpass123", code)).Item1);
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Phone, "newpass123")).Item1);
        }

        [Fact]
        public void DefaultLoginUsesTheLastSuccessfulCredential()
        {
            server.State.Accounts.Add(email: Email, password: Password);
            var state = Boot();
            // With no remembered account, DefaultLogin has nothing to use and fails.
            state.Core.Cache.LastLoginSuccessAccount = ""; // as on a first start
            Assert.False(Await(AccountSdkController.DefaultLogin()).Item1);
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            // LogoutAll keeps the remembered credential, so the following DefaultLogin can sign in
            // again.
            AccountSdkController.LogoutAll();
            Assert.True(Await(AccountSdkController.DefaultLogin()).Item1);
            Assert.True(state.HasLoggedIn);
        }

        [Fact]
        public void RegisterByEmailThenResetItsPasswordByEmail()
        {
            Boot();
            // Both are confirmed through the link of the mail that the server sends.
            Assert.True(Await(AccountSdkController.EmailRegiste(Email, "", Password, Password)).Item1);
            Assert.Null(server.State.Accounts.FindByEmail(Email));
            server.State.Accounts.ConfirmEmail(Email, server.State.Accounts.LastCode(Email, CodePurposes.ConfirmRegistration));
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            AccountSdkController.LogoutAll();
            // The reset only takes effect after the ConfirmPasswordReset code is confirmed; the
            // login with the new password depends on that step.
            Assert.True(Await(AccountSdkController.EmailChangePassword(Email, "newpass123", "newpass123")).Item1);
            server.State.Accounts.ConfirmEmail(Email, server.State.Accounts.LastCode(Email, CodePurposes.ConfirmPasswordReset));
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, "newpass123")).Item1);
        }

        [Fact]
        public void BindAPhoneAndChangeTheEmailWhileSignedIn()
        {
            const string NewEmail = "other@mail.example.com";
            var account = server.State.Accounts.Add(email: Email, password: Password);
            var state = Boot();
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            Assert.True(Await(new PasswordAuthService().SendSmsCode(Phone, null)).Item1);
            // Binding needs the account password and the SMS code; both the server record and the
            // local user get the phone.
            Assert.True(Await(AccountSdkController.AccountBindPhone(Phone, Password, server.State.Accounts.LastCode(Phone))).Item1);
            Assert.Equal(Phone, account.Phone);
            Assert.Equal(Phone, state.State.User.Phone);
            Assert.True(Await(AccountSdkController.SendEmailCode(NewEmail)).Item1);
            // The correct code alone is not enough: a wrong password refuses the email change.
            Assert.False(Await(AccountSdkController.EmailChangeAccount(NewEmail, "wrong1234", server.State.Accounts.LastCode(NewEmail))).Item1);
            Assert.True(Await(AccountSdkController.EmailChangeAccount(NewEmail, Password, server.State.Accounts.LastCode(NewEmail))).Item1);
            Assert.Equal(NewEmail, account.Email);
        }

        [Theory]
        [InlineData(CoreKit.Config.UniversalSdkType.Google)]
        [InlineData(CoreKit.Config.UniversalSdkType.Apple)]
        public void LogInThroughTheChannelSignIn(CoreKit.Config.UniversalSdkType type)
        {
            var state = Boot();
            // A channel login needs a matching grant type in the distro config, as the refused
            // guest login in the session tests shows; it is added before Login is called.
            Config.Distro.GrantTypes.Add(new CoreKit.Config.NativeAuthGrantType { Type = type.ToString() });
            Assert.True(Await(sdk.Login(type)).IsOk());
            Assert.True(state.HasLoggedIn);
            var player = CoreKit.Agent.AgentHub.Instance.GetAccountAgent(type).PlayerId;
            var account = server.State.Accounts.FindById(state.State.User.Id);
            // The agent's player id must be stored on the account under the field for its channel.
            Assert.Equal(player, type == CoreKit.Config.UniversalSdkType.Apple ? account.AppleSub : account.GooglePlayOpenId);
        }

        [Fact]
        public void RenewTheSavedSessionOnTheNextStart()
        {
            server.State.Accounts.Add(email: Email, password: Password);
            Boot();
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            // Second Boot: the saved session is restored but not logged in until Renew succeeds.
            var state = Boot();
            Assert.False(state.HasLoggedIn);
            Assert.True(Await(sdk.Renew()).IsOk());
            Assert.True(state.HasLoggedIn);
            Assert.Equal(Email, state.State.User.Email);
            // After LogoutAll the saved session is gone, so Renew fails with Unauthenticated.
            AccountSdkController.LogoutAll();
            Assert.Equal(AccountSdk.LoginErrorCode.Unauthenticated, Await(sdk.Renew()).Error.Error);
        }
    }
}
