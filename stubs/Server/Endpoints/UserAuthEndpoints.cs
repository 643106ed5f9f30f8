// Stand-in for the game backend's UserAuth service, as UserAuthClient calls it: password,
// guest, channel sign-in (Google, Apple credentials) and one-key login, registration by phone (with
// an SMS code) and by e-mail (confirmed by a mailed code), verification codes, password reset, and
// cancelling a deactivation. Codes that it "sends" are kept in BackendState.Accounts.SentCodes and
// logged (Information) for a run.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BraroNia.Backend.Endpoints
{
    public static class UserAuthEndpoints
    {
        sealed class LoginBody
        {
            [JsonPropertyName("account")] public string Account { get; set; }
            [JsonPropertyName("password")] public string Password { get; set; }
            /// <summary>The UniversalSdkType name.</summary>
            [JsonPropertyName("loginType")] public string LoginType { get; set; }
            [JsonPropertyName("credential")] public string Credential { get; set; }
        }

        sealed class RegisterByPhoneBody
        {
            [JsonPropertyName("phone")] public string Phone { get; set; }
            [JsonPropertyName("password")] public string Password { get; set; }
            [JsonPropertyName("verification_code")] public string VerificationCode { get; set; }
        }

        sealed class EmailPasswordBody
        {
            [JsonPropertyName("email")] public string Email { get; set; }
            [JsonPropertyName("password")] public string Password { get; set; }
        }

        sealed class SendCodeBody
        {
            /// <summary>The client's VerificationKind as a number; the channel follows the account's form.</summary>
            [JsonPropertyName("type")] public JsonElement Type { get; set; }
            [JsonPropertyName("account")] public string Account { get; set; }
        }

        sealed class AccountCodeBody
        {
            [JsonPropertyName("account")] public string Account { get; set; }
            [JsonPropertyName("code")] public string Code { get; set; }
        }

        sealed class ResetByPhoneBody
        {
            [JsonPropertyName("phone")] public string Phone { get; set; }
            [JsonPropertyName("password")] public string Password { get; set; }
            [JsonPropertyName("code")] public string Code { get; set; }
        }

        sealed class CancelDeactivationBody
        {
            [JsonPropertyName("deactivationToken")] public string DeactivationToken { get; set; }
        }

        sealed class ConfirmEmailBody
        {
            [JsonPropertyName("email")] public string Email { get; set; }
            [JsonPropertyName("code")] public string Code { get; set; }
        }

        static readonly object Empty = new Dictionary<string, object>();

        public static void Map(IEndpointRouteBuilder app, BackendState state)
        {
            var log = app.ServiceProvider.GetRequiredService<ILoggerFactory>().CreateLogger("BraroNia.Backend.SentCodes");
            void Sent(SentCode code) =>
                log.LogInformation("{Channel} to {Target}: {Purpose} code {Code}", code.Channel, code.Target, code.Purpose, code.Code);

            app.MapPost("/UserAuth/Login", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<LoginBody>(request);
                return error ?? Api.Run(() => AccountReplies.Login(
                    AccountStore.ChannelLoginTypes.TryGetValue(body.LoginType ?? "", out var apple)
                        ? state.Accounts.ChannelLogin(body.LoginType, UserProfileEndpoints.CredentialIdentity(apple, body.Credential))
                        : state.Accounts.Login(body.LoginType, body.Account?.Trim(), body.Password, body.Credential)));
            });

            app.MapPost("/UserAuth/PNVSLogin", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<LoginBody>(request);
                return error ?? Api.Run(() => AccountReplies.Login(state.Accounts.OneKeyLogin(body.LoginType, body.Credential)));
            });

            // Answers the new account's user and player; it does not sign in.
            app.MapPost("/UserAuth/RegisterByPhone", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<RegisterByPhoneBody>(request);
                return error ?? Api.Run(() =>
                {
                    var account = state.Accounts.RegisterByPhone(body.Phone, body.Password, body.VerificationCode);
                    return new { user = AccountReplies.Profile(account), player = AccountReplies.Player(account), isNewUser = true };
                });
            });

            app.MapPost("/UserAuth/RegisterByEmail", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<EmailPasswordBody>(request);
                return error ?? Api.Run(() =>
                {
                    Sent(state.Accounts.RegisterByEmail(body.Email, body.Password));
                    return Empty;
                });
            });

            app.MapPost("/UserAuth/SendVerificationCode", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<SendCodeBody>(request);
                return error ?? Api.Run(() =>
                {
                    int? kind = body.Type.ValueKind == JsonValueKind.Number && body.Type.TryGetInt32(out var k) ? k : null;
                    Sent(state.Accounts.SendVerificationCode(body.Account, kind));
                    return Empty;
                });
            });

            app.MapPost("/UserAuth/ValidateVerificationCode", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<AccountCodeBody>(request);
                return error ?? Api.Run(() =>
                {
                    state.Accounts.ValidateVerificationCode(body.Account, body.Code);
                    return Empty;
                });
            });

            app.MapPost("/UserAuth/ResetPasswordByPhone", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<ResetByPhoneBody>(request);
                return error ?? Api.Run(() =>
                {
                    state.Accounts.ResetPasswordByPhone(body.Phone, body.Password, body.Code);
                    return Empty;
                });
            });

            app.MapPost("/UserAuth/ResetPasswordByEmail", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<EmailPasswordBody>(request);
                return error ?? Api.Run(() =>
                {
                    Sent(state.Accounts.ResetPasswordByEmail(body.Email, body.Password));
                    return Empty;
                });
            });

            app.MapPost("/UserAuth/CancelDeactivationRequest", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<CancelDeactivationBody>(request);
                return error ?? Api.Run(() =>
                {
                    state.Accounts.CancelDeactivation(body.DeactivationToken);
                    return Empty;
                });
            });

            // Not a client operation: the link of a registration or password-reset mail.
            app.MapPost("/UserAuth/ConfirmEmail", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<ConfirmEmailBody>(request);
                return error ?? Api.Run(() => new { user = AccountReplies.Profile(state.Accounts.ConfirmEmail(body.Email, body.Code)) });
            });
        }
    }

    /// <summary>The LoginReply shape (user, nativeUser, player, session, isNewUser) as the client's models read it.</summary>
    internal static class AccountReplies
    {
        public static object Login(SignIn signIn) => Reply(signIn.Account, signIn.Session, signIn.IsNewUser);

        public static object Reply(AccountEntry account, SessionEntry session, bool isNewUser) => new
        {
            user = Profile(account),
            nativeUser = session?.LoginType == "Guest" && account.GuestId != null ? new { type = "Guest", id = account.GuestId }
                : session != null && AccountStore.ChannelLoginTypes.TryGetValue(session.LoginType, out var apple)
                    ? new { type = session.LoginType, id = apple ? account.AppleSub : account.GooglePlayOpenId } : null,
            player = Player(account),
            session = session == null ? null : new { uid = account.Id, token = session.Token, expire = session.ExpiresAt.ToUnixTimeSeconds() },
            isNewUser,
            legacyGateway = session?.LegacyGatewayHost == null ? null : new { host = session.LegacyGatewayHost, token = session.Token },
        };

        /// <summary>UserProfile: times in Unix seconds.</summary>
        public static object Profile(AccountEntry account) => new
        {
            id = account.Id,
            createdAt = account.CreatedAt.ToUnixTimeSeconds(),
            deactivatedAt = account.DeactivatedAt?.ToUnixTimeSeconds(),
            email = account.Email,
            phone = account.Phone,
            isEmailValidated = account.IsEmailValidated,
            googlePlay = account.GooglePlayOpenId == null ? null : new { openId = account.GooglePlayOpenId },
            apple = account.AppleSub == null ? null : new { sub = account.AppleSub },
        };

        /// <summary>One player per account, with the account's id.</summary>
        public static object Player(AccountEntry account) => new { id = account.Id };
    }
}
