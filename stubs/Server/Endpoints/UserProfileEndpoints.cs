// Stand-in for the game backend's UserProfile service, as UserProfileClient calls it: the
// signed-in profile (how a saved session is renewed), Google Play / Apple binding and inspection,
// the password account's phone, e-mail and password, and revoking the session; plus the log-off
// page's side (deactivation), whose cancellation is /UserAuth/CancelDeactivationRequest. Every
// call is authorised by the bearer token of a live session (401 with LoginErrors.Unauthenticated,
// BindErrors.Unauthenticated on the binding calls).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace BraroNia.Backend.Endpoints
{
    public static class UserProfileEndpoints
    {
        sealed class ProfileWhereBody
        {
            /// <summary>UniversalSdkType names; the stand-in keeps one profile per account, so they select nothing.</summary>
            [JsonPropertyName("grantTypes")] public List<string> GrantTypes { get; set; }
        }

        sealed class GooglePlayBody
        {
            [JsonPropertyName("token")] public string Token { get; set; }
            [JsonPropertyName("uid")] public string Uid { get; set; }
            [JsonPropertyName("email")] public string Email { get; set; }

            /// <summary>The Google Play player id (uid), else the token.</summary>
            public string Identity => !string.IsNullOrEmpty(Uid) ? Uid : Token;
        }

        sealed class AppleBody
        {
            [JsonPropertyName("identityToken")] public string IdentityToken { get; set; }

            /// <summary>The "sub" of the identity token when it is a JWT (read, not verified), else the token itself.</summary>
            public string Identity
            {
                get
                {
                    if (string.IsNullOrEmpty(IdentityToken)) return null;
                    var parts = IdentityToken.Split('.');
                    if (parts.Length != 3) return IdentityToken;
                    try
                    {
                        var payload = parts[1].Replace('-', '+').Replace('_', '/');
                        payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                        using var doc = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
                        return doc.RootElement.TryGetProperty("sub", out var sub) && sub.ValueKind == JsonValueKind.String ? sub.GetString() : IdentityToken;
                    }
                    catch (Exception e) when (e is FormatException || e is JsonException)
                    {
                        return IdentityToken;
                    }
                }
            }
        }

        sealed class UpdateInputBody
        {
            [JsonPropertyName("phone")] public string Phone { get; set; }
            [JsonPropertyName("email")] public string Email { get; set; }
            [JsonPropertyName("password")] public string Password { get; set; }
        }

        sealed class DoubleCheckBody
        {
            /// <summary>The client's LoginType number; the code is checked against the new phone or e-mail whatever it says.</summary>
            [JsonPropertyName("verificationBy")] public JsonElement VerificationBy { get; set; }
            [JsonPropertyName("password")] public string Password { get; set; }
            [JsonPropertyName("verificationCode")] public string VerificationCode { get; set; }
        }

        sealed class EditProfileBody
        {
            [JsonPropertyName("updateInput")] public UpdateInputBody UpdateInput { get; set; }
            [JsonPropertyName("doubleCheck")] public DoubleCheckBody DoubleCheck { get; set; }
        }

        static readonly object Empty = new Dictionary<string, object>();

        /// <summary>The identity a channel sign-in's credential names (Apple: {"identityToken"}, Google: {"token","uid","email"}), or null.</summary>
        internal static string CredentialIdentity(bool apple, string credential)
        {
            try
            {
                return string.IsNullOrEmpty(credential) ? null
                    : apple ? JsonSerializer.Deserialize<AppleBody>(credential)?.Identity
                    : JsonSerializer.Deserialize<GooglePlayBody>(credential)?.Identity;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static void Map(IEndpointRouteBuilder app, BackendState state)
        {
            // The renew path: the session's profile, player and session (token and expiry unchanged).
            app.MapPost("/UserProfile/GetUserProfile", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<ProfileWhereBody>(request);
                return error ?? Api.Run(() =>
                {
                    var session = Api.Session(request, state);
                    return AccountReplies.Reply(session.Account, session, false);
                });
            });

            app.MapPost("/UserProfile/BindingWithGooglePlay", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<GooglePlayBody>(request);
                return error ?? Api.Run(() =>
                {
                    var account = Api.Session(request, state, BindErrors.Unauthenticated).Account;
                    state.Accounts.Bind(account, body.Identity, apple: false);
                    return new { openId = account.GooglePlayOpenId };
                });
            });

            app.MapPost("/UserProfile/BindingWithAppleId", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<AppleBody>(request);
                return error ?? Api.Run(() =>
                {
                    var account = Api.Session(request, state, BindErrors.Unauthenticated).Account;
                    state.Accounts.Bind(account, body.Identity, apple: true);
                    return new { sub = account.AppleSub };
                });
            });

            // ok: the credential names an identity that is free or already the caller's.
            app.MapPost("/UserProfile/InspectWithGooglePlay", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<GooglePlayBody>(request);
                return error ?? Api.Run(() =>
                    new { ok = state.Accounts.Inspect(Api.Session(request, state).Account, body.Identity, apple: false) });
            });

            app.MapPost("/UserProfile/InspectWithAppleId", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<AppleBody>(request);
                return error ?? Api.Run(() =>
                    new { ok = state.Accounts.Inspect(Api.Session(request, state).Account, body.Identity, apple: true) });
            });

            // Answers the updated user with the caller's player and session.
            app.MapPost("/UserProfile/UpdatePasswordAuthInfo", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<EditProfileBody>(request);
                return error ?? Api.Run(() =>
                {
                    var session = Api.Session(request, state);
                    state.Accounts.UpdatePasswordAuthInfo(session.Account, body.UpdateInput?.Phone, body.UpdateInput?.Email,
                        body.UpdateInput?.Password, body.DoubleCheck?.Password, body.DoubleCheck?.VerificationCode);
                    return AccountReplies.Reply(session.Account, session, false);
                });
            });

            app.MapPost("/UserProfile/Logout", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<Dictionary<string, JsonElement>>(request);
                return error ?? Api.Run(() =>
                {
                    state.Accounts.Revoke(Api.Session(request, state));
                    return Empty;
                });
            });

            // Not a client operation: the log-off page's side. The account's sessions end and its
            // logins answer AccountDeactivating with the cancel token, which this also returns.
            app.MapPost("/UserProfile/Deactivate", (HttpRequest request) =>
                Api.Run(() => new { cancelDeactivationToken = state.Accounts.Deactivate(Api.Session(request, state).Account) }));
        }
    }
}
