using System;
using System.Collections.Generic;
using System.Linq;
using BraroNia.Backend;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Errors;
using BraroNia.Services.UserAuthService;
using CoreKit.Config;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>
    /// The user-auth and user-profile clients against the backend stand-in, built on the
    /// core's shared HTTP client as the account state manager and BraroNiaService build them.
    /// </summary>
    public class AccountClientsTests : IDisposable
    {
        const string Phone = "+86 13800138000";
        const string Email = "player@example.com";
        readonly BackendServer server = BackendServer.Start();
        readonly BraroNiaServiceCore core;
        readonly UserAuthClient userAuth;
        readonly UserProfileClient userProfile;

        public AccountClientsTests()
        {
            core = NewCore(server);
            var http = core.Client.Client.AsHttpClient();
            userAuth = new UserAuthClient(http.BaseAddress.ToString(), http);
            userProfile = new UserProfileClient(http.BaseAddress.ToString(), http);
        }

        public void Dispose() => server.Dispose();

        LoginReply Login(string account, string password, UniversalSdkType type) =>
            Await(userAuth.LoginAsync(new LoginArgs { Account = account, Password = password, LoginType = type }));

        [Fact]
        public void RegisterByPhoneWithACodeThenLogInAndReadTheProfile()
        {
            Await(userAuth.SendVerificationCodeAsync(new SendVerificationCodeArgs { Type = VerificationKind.Phone, Account = Phone }));
            var code = server.State.Accounts.LastCode(Phone);
            Await(userAuth.RegisterByPhoneAsync(new RegisterByPhoneArgs { Phone = Phone, Password = "secret1", Verification_code = code }));

            var login = Login(Phone, "secret1", UniversalSdkType.BraroNiaPhone);
            core.Context.Token = login.Session.Token;
            var profile = Await(userProfile.GetUserProfileAsync(new GetUserProfileWhereInput { GrantTypes = new List<UniversalSdkType> { UniversalSdkType.BraroNiaPhone } }));

            Assert.False(string.IsNullOrEmpty(login.Session.Token));
            Assert.Equal(login.User.Id, profile.User.Id);
            Assert.Equal(Phone, profile.User.Phone);
        }

        [Fact]
        public void RegisteringByPhoneWithAWrongCodeIsRefused()
        {
            Await(userAuth.SendVerificationCodeAsync(new SendVerificationCodeArgs { Type = VerificationKind.Phone, Account = Phone }));

            var e = Assert.Throws<ApiException<ErrorResponse>>(() =>
                Await(userAuth.RegisterByPhoneAsync(new RegisterByPhoneArgs { Phone = Phone, Password = "secret1", Verification_code = "000000x" })));

            Assert.Equal(400, e.StatusCode);
            Assert.Null(server.State.Accounts.FindByPhone(Phone));
        }

        [Fact]
        public void RegisterByEmailIsConfirmedWithTheMailedCode()
        {
            Await(userAuth.RegisterByEmailAsync(new RegisterByEmailArgs { Email = Email, Password = "secret1" }));
            Assert.Throws<ApiException<ErrorResponse>>(() => Login(Email, "secret1", UniversalSdkType.BraroNiaMail));

            server.State.Accounts.ConfirmEmail(Email, server.State.Accounts.LastCode(Email));

            Assert.Equal(Email, Login(Email, "secret1", UniversalSdkType.BraroNiaMail).User.Email);
        }

        [Fact]
        public void AWrongPasswordReachesTheCallerAsAnUnauthenticatedError()
        {
            server.State.Accounts.Add(phone: Phone, password: "secret1");

            var e = Assert.Throws<ApiException<ErrorResponse>>(() => Login(Phone, "wrong", UniversalSdkType.BraroNiaPhone));

            Assert.Equal(400, e.StatusCode);
            Assert.Equal(10001, e.Result.Error);
        }

        [Fact]
        public void ResetPasswordByPhoneWithACode()
        {
            server.State.Accounts.Add(phone: Phone, password: "old-secret");
            Await(userAuth.SendVerificationCodeAsync(new SendVerificationCodeArgs { Type = VerificationKind.Phone, Account = Phone }));

            Await(userAuth.ResetPasswordByPhoneAsync(new ResetPasswordByPhoneArgs { Phone = Phone, Password = "new-secret", Code = server.State.Accounts.LastCode(Phone) }));

            Assert.NotNull(Login(Phone, "new-secret", UniversalSdkType.BraroNiaPhone).Session);
            Assert.Throws<ApiException<ErrorResponse>>(() => Login(Phone, "old-secret", UniversalSdkType.BraroNiaPhone));
        }
    }
}
