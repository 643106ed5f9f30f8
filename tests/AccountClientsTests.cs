using System;
using System.Collections.Generic;
using BraroNia.Backend;
using BraroNia.Services.Core;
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
            // The profile call comes only after the login's token is put on the core's context,
            // which the profile client shares through the same HTTP client.
            core.Context.Token = login.Session.Token;
            var profile = Await(userProfile.GetUserProfileAsync(new GetUserProfileWhereInput { GrantTypes = new List<UniversalSdkType> { UniversalSdkType.BraroNiaPhone } }));

            Assert.False(string.IsNullOrEmpty(login.Session.Token));
            Assert.Equal(login.User.Id, profile.User.Id);
            Assert.Equal(Phone, profile.User.Phone);
        }
    }
}
