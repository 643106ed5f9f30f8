// Stand-in for CoreKit.Agent.BaseAccountAgent (and SdkError, and the hub's user info): the native
// channel sign-in (Google, Apple) through which the game logs a player in. No channel stands behind
// it: the signed-in player is one made from this machine's device id (a host may set another, or
// none), and callLogin answers on a later frame, as the native side does, with that player's
// credential: Google {"token","uid","email"}, Apple {"identityToken"}, the tokens being unsigned
// JWTs whose "sub" is the player. The backend stand-in takes these for the same login types.
using System;
using System.Security.Cryptography;
using System.Text;
using CoreKit.Config;
using CoreKit.Util;
using Newtonsoft.Json;
using UnityEngine;

namespace CoreKit.Agent
{
    public class SdkError
    {
        public string errorCode;
        public string message;
    }

    /// <summary>The player the game told the hub about (shown by the native side, e.g. in support pages).</summary>
    public class UserInfo
    {
        public string UserId { get; private set; }
        public string UserName { get; private set; }

        public void SetUserId(string userId) => UserId = userId;

        /// <summary>The channel's own id of the signed-in player.</summary>
        public string GetThirdPartyUserId() => UserId;

        public void SetUserName(string userName) => UserName = userName;
    }

    public class BaseAccountAgent : SdkAgent
    {
        /// <summary>What callLoginFail answers with when nobody is signed in to the channel.</summary>
        public const string NotSignedInCode = "NotSignedIn";

        readonly AgentCallback callback;

        public BaseAccountAgent(UniversalSdkType type, AgentCallback callback)
        {
            agentConfig = new AgentConfig { universalType = type };
            this.callback = callback;
            if (Channel != null)
            {
                PlayerId = Channel + "-" + Hash(Channel + "/" + NativeUtil.GetDeviceUniqueIdentifier()).Substring(0, 20);
            }
        }

        /// <summary>The channel's signed-in player; null or empty: nobody (callLogin fails).</summary>
        public string PlayerId { get; set; }

        /// <summary>True between a successful callLogin and callLogout.</summary>
        public bool SignedIn { get; private set; }

        /// <summary>"google" (Google Play, Google Sign-In) or "apple"; null for an agent without a channel.</summary>
        string Channel => agentConfig.universalType switch
        {
            UniversalSdkType.Google or UniversalSdkType.GoogleSignIn => "google",
            UniversalSdkType.Apple => "apple",
            _ => null,
        };

        public void callLogin(string extra)
        {
            Later(() =>
            {
                if (Channel == null || string.IsNullOrEmpty(PlayerId))
                {
                    callback.onLoginFail?.Invoke(new SdkError { errorCode = NotSignedInCode, message = "No player is signed in to the channel" }, this);
                    return;
                }

                SignedIn = true;
                callback.onLogin?.Invoke(Credential(), this);
            });
        }

        public void callLogout(string extra)
        {
            Later(() =>
            {
                SignedIn = false;
                callback.onLogout?.Invoke(this);
            });
        }

        public void callLoginConfirmSuccess(string extra)
        {
        }

        string Credential()
        {
            var token = Base64Url("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." +
                        Base64Url(JsonConvert.SerializeObject(new { iss = "corekit-signin-standin/" + Channel, sub = PlayerId })) + ".";
            return Channel == "apple"
                ? JsonConvert.SerializeObject(new { identityToken = token })
                : JsonConvert.SerializeObject(new { token, uid = PlayerId, email = PlayerId + "@players.invalid" });
        }

        /// <summary>The native side answers on the main thread on a later frame, never inside the call.</summary>
        static void Later(Action answer) => Engine.MainThreadContext.Post(_ => answer(), null);

        static string Hash(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

        static string Base64Url(string text) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}

namespace CoreKit.Agent
{
    /// <summary>The account agent of one Chinese channel's sign-in; no such channel runs on this machine, so the hub
    /// never hands one out.</summary>
    public class ShangYouAccountAgent : BaseAccountAgent
    {
        public ShangYouAccountAgent(UniversalSdkType type, AgentCallback callback) : base(type, callback) { }
    }
}
