using System;
using BraroNia.Backend;
using BraroNia.Services.Accounts;
using BraroNia.Services.Accounts.Sdk;
using UnityEngine;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>The account SDK's own calls, bootstrapped as AddAccountsIntegration does, on the backend stand-in.</summary>
    public class AccountSdkTests : IDisposable
    {
        const string Phone = "+86 13800138000", Email = "player@mail.example.com", Password = "abcd1234";
        readonly BackendServer server = BackendServer.Start();

        public void Dispose() => server.Dispose();

        AccountStateManager Boot()
        {
            Engine.Attach();
            AccountSdk.Bootstrap(new AccountSdkConfig { Core = NewCore(server), Config = Config });
            // The click throttle keeps its history across tests, as it does across a player's sessions.
            foreach (var tag in new[] { AccountSdkController.LOGINTAG, AccountSdkController.REGISTETAG, AccountSdkController.CLICKFORGETPASSWORDTAG })
                BraroNia.Services.Accounts.Utils.FrequentCheckUtil.GetDateCache(tag).Clear();
            return AccountStateManager.Instance;
        }

        [Fact]
        public void RegisterByPhoneWithTheSentCode()
        {
            var state = Boot();
            Assert.True(Await(new PasswordAuthService().SendSmsCode(Phone, null)).Item1);
            var code = server.State.Accounts.LastCode(Phone);
            Assert.True(Await(AccountSdkController.PhoneRegiste(Phone, code, Password, Password)).Item1);
            Assert.NotNull(server.State.Accounts.FindByPhone(Phone));
        }

        [Fact]
        public void LogInByPhoneAndByEmailThenLogOut()
        {
            server.State.Accounts.Add(phone: Phone, password: Password);
            server.State.Accounts.Add(email: Email, password: Password);
            var state = Boot();
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Phone, Password)).Item1);
            Assert.True(state.HasLoggedIn);
            Assert.True(AccountSdkController.LogoutAll().Item1);
            Assert.False(state.HasLoggedIn);
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            Assert.True(state.HasLoggedIn);
            Assert.Equal(CoreKit.Config.UniversalSdkType.UsernamePassword, state.State.Session.LoginBy);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            server.State.Accounts.Add(phone: Phone, password: Password);
            var state = Boot();
            var (ok, message) = Await(AccountSdkController.EmailOrPhoneLogin(Phone, "wrong1234"));
            Assert.False(ok);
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
            Assert.True(Await(AccountSdkController.PhoneChangePassword(Phone, "newpass123", "newpass123", code)).Item1);
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Phone, "newpass123")).Item1);
        }

        [Fact]
        public void DefaultLoginUsesTheLastSuccessfulCredential()
        {
            server.State.Accounts.Add(email: Email, password: Password);
            var state = Boot();
            Assert.False(Await(AccountSdkController.DefaultLogin()).Item1);
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            AccountSdkController.LogoutAll();
            Assert.True(Await(AccountSdkController.DefaultLogin()).Item1);
            Assert.True(state.HasLoggedIn);
        }
    }
}
