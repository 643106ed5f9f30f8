using System;
using System.Net.Http;
using System.Threading.Tasks;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Errors;
using Newtonsoft.Json;
using UnityEngine;

namespace BraroNia.Services.UserAuthService
{
    /// <summary>
    /// Client of the backend's UserProfile service: the signed-in player's profile (also how a
    /// saved session is renewed), third-party bindings and checks, the password account's phone,
    /// e-mail and password, and revoking the session. Every call is authorised by the bearer token
    /// that the HttpClient carries. Its models live beside UserAuthClient's, in
    /// ServiceAccounts-Client.cs.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class UserProfileClient : ApiClient
    {
        public UserProfileClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
        }

        /// <summary>The same converters as UserAuthClient's.</summary>
        protected override JsonSerializerSettings CreateSerializerSettings()
        {
            var settings = new JsonSerializerSettings();
            settings.Converters.Add(new LongToStringConverter());
            settings.Converters.Add(new NumericDictionaryConverter());
            return settings;
        }

        /// <summary>POST /UserProfile/GetUserProfile: the signed-in user, player and session.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<LoginReply> GetUserProfileAsync(GetUserProfileWhereInput body)
        {
            return PostAsync<LoginReply>("/UserProfile/GetUserProfile", body);
        }

        /// <summary>POST /UserProfile/BindingWithGooglePlay: binds a Google Play identity to the signed-in user.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<GooglePlayProfile> BindingWithGooglePlayAsync(GooglePlayLoginArgs body)
        {
            return PostAsync<GooglePlayProfile>("/UserProfile/BindingWithGooglePlay", body);
        }

        /// <summary>POST /UserProfile/BindingWithAppleId: binds an Apple identity to the signed-in user.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<AppleProfile> BindingWithAppleIdAsync(AppleLogin body)
        {
            return PostAsync<AppleProfile>("/UserProfile/BindingWithAppleId", body);
        }

        /// <summary>POST /UserProfile/InspectWithGooglePlay: checks a Google Play identity without binding it.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<InspectResult> InspectWithGooglePlayAsync(GooglePlayLoginArgs body)
        {
            return PostAsync<InspectResult>("/UserProfile/InspectWithGooglePlay", body);
        }

        /// <summary>POST /UserProfile/InspectWithAppleId: checks an Apple identity without binding it.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<InspectResult> InspectWithAppleIdAsync(AppleLogin body)
        {
            return PostAsync<InspectResult>("/UserProfile/InspectWithAppleId", body);
        }

        /// <summary>
        /// POST /UserProfile/UpdatePasswordAuthInfo: sets the password account's phone, e-mail or
        /// password, double-checked by the current password and a code sent to the new phone or
        /// e-mail. Answers the updated user.
        /// </summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<LoginReply> UpdatePasswordAuthInfoAsync(EditUserProfileArgs body)
        {
            return PostAsync<LoginReply>("/UserProfile/UpdatePasswordAuthInfo", body);
        }

        /// <summary>POST /UserProfile/Logout: revokes the session whose token the request carries.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<LogoutReply> LogoutAsync()
        {
            return PostAsync<LogoutReply>("/UserProfile/Logout", null);
        }

        /// <summary>
        /// Like UserAuthClient, a device without network fails before sending: 400 with error 10005
        /// ("Network unavailable"), which the renew path retries. Failures come back as a faulted
        /// task, never as a throw from the call itself.
        /// </summary>
        protected override async Task<T> PostAsync<T>(string path, object body)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                throw new ApiException<ErrorResponse>("Bad Request", 400, null, null,
                    new ErrorResponse { Error = 10005, Msg = "Network unavailable" }, null);
            }

            return await base.PostAsync<T>(path, body).ConfigureAwait(false);
        }
    }
}
