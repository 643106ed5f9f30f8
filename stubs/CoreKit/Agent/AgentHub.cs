// Stand-in for CoreKit.Agent.AgentHub, the behaviour through which CoreKit's native agents (channel sign-in,
// pay, "special" calls) talk to the game. No native side stands behind it here: it is ready once awake,
// answers from the game config, keeps what it is told so that a run or a test can read it, and its pay
// agents hand payments to one BillingStore (the billing stand-in).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreKit.Config;
using UnityEngine;

namespace CoreKit.Agent
{
    public class AgentHub : MonoBehaviour
    {
        /// <summary>The GameObject that carries the hub (the native side sends its messages to it).</summary>
        public const string GameObjectName = "AgentHub";

        /// <summary>The appParams entry that holds this build's channel id.</summary>
        public const string ChannelIdParam = "ChannelId";

        static AgentHub instance;

        readonly List<string> disAgreePrivacyCalls = new List<string>();
        readonly Dictionary<UniversalSdkType, BasePayAgent> payAgents = new Dictionary<UniversalSdkType, BasePayAgent>();
        BillingStore store;

        /// <summary>The hub, created on first use.</summary>
        public static AgentHub Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject(GameObjectName).AddComponent<AgentHub>();
                }

                return instance;
            }
        }

        /// <summary>True once the hub is awake: there is no native start-up to wait for.</summary>
        public bool Inited { get; private set; }

        public AgentCallback Callback { get; } = new AgentCallback();

        public AgentSpecial Special { get; } = new AgentSpecial();

        /// <summary>The billing store behind every pay agent of the hub.</summary>
        public BillingStore Store => store ??= new BillingStore(Callback);

        /// <summary>The pay agent of the game config's default pay type.</summary>
        public BasePayAgent Pay =>
            GetPayAgent(SdkConfigManager.gameConfig?.GetDefaultPayTypeKey() ?? UniversalSdkType.Unknown);

        /// <summary>The extras of the recvDisAgreePrivacy calls, in order.</summary>
        public IReadOnlyList<string> DisAgreePrivacyCalls => disAgreePrivacyCalls;

        void Awake()
        {
            Inited = true;
        }

        /// <summary>The build's channel id: the config's appParams "ChannelId", else empty.</summary>
        public string callGetChannelId()
        {
            var appParams = SdkConfigManager.gameConfig?.Distro?.BuildConfig?.appParams;
            if (appParams != null && appParams.TryGetValue(ChannelIdParam, out var channelId) && channelId != null)
            {
                return channelId;
            }

            return string.Empty;
        }

        /// <summary>The pay agent for the pay type, made on first use (a plain store agent); none for Unknown.</summary>
        public BasePayAgent GetPayAgent(UniversalSdkType type)
        {
            if (type == UniversalSdkType.Unknown) return null;
            if (!payAgents.TryGetValue(type, out var agent))
            {
                payAgents[type] = agent = new BasePayAgent(type, Store);
            }

            return agent;
        }

        /// <summary>The message that the player declined the privacy agreement.</summary>
        public void recvDisAgreePrivacy(string extra)
        {
            disAgreePrivacyCalls.Add(extra);
            Engine.MainThreadContext.Post(_ => Callback.onDisAgreePrivacy?.Invoke(extra), null);
        }

        readonly Dictionary<UniversalSdkType, BaseAccountAgent> accountAgents = new Dictionary<UniversalSdkType, BaseAccountAgent>();
        BaseAccountAgent plainAccount;

        /// <summary>What the game tells the hub about its signed-in player.</summary>
        public UserInfo userInfo { get; } = new UserInfo();

        /// <summary>The agent of the config's default grant type, else one without a channel (its sign-in fails).</summary>
        public BaseAccountAgent Account =>
            GetAccountAgent(SdkConfigManager.gameConfig?.GetDefaultGrantTypeKey() ?? UniversalSdkType.Unknown) ??
            (plainAccount ??= new BaseAccountAgent(UniversalSdkType.Unknown, Callback));

        /// <summary>The channel sign-in agent of a type (Google, GoogleSignIn, Apple), made on first use; null for other types.</summary>
        public BaseAccountAgent GetAccountAgent(UniversalSdkType type)
        {
            if (type != UniversalSdkType.Google && type != UniversalSdkType.GoogleSignIn && type != UniversalSdkType.Apple) return null;
            if (!accountAgents.TryGetValue(type, out var agent))
            {
                accountAgents[type] = agent = new BaseAccountAgent(type, Callback);
            }

            return agent;
        }
    }

    /// <summary>What the hub tells the game, and what the game tells the hub back.</summary>
    public class AgentCallback
    {
        /// <summary>A channel sign-in's credential (JSON) and its agent.</summary>
        public Action<string, SdkAgent> onLogin;
        public Action<SdkError, SdkAgent> onLoginFail;
        public Action<SdkAgent> onLogout;
        /// <summary>The player switched account in the channel's UI: the new credential.</summary>
        public Action<string, SdkAgent> onSwitchUser;
        /// <summary>The player declined the privacy agreement (recvDisAgreePrivacy), with its extra.</summary>
        public Action<string> onDisAgreePrivacy;

        /// <summary>Raised with each WaterInfo handed to OnEnvironmentTagChanged (the watermark listens).</summary>
        public event Action<WaterInfo> onEnvironmentTagChanged;

        /// <summary>Raised with each store payment's outcome and the agent that took it.</summary>
        public event Action<ParamPay, PayState, SdkAgent> onPay;

        /// <summary>Asked by the store whether the game's server has the order as paid.</summary>
        public event Func<long, Task<bool>> onQueryOrder;

        public void OnEnvironmentTagChanged(WaterInfo waterInfo)
        {
            onEnvironmentTagChanged?.Invoke(waterInfo);
        }

        internal void OnPay(ParamPay param, PayState state, SdkAgent agent)
        {
            onPay?.Invoke(param, state, agent);
        }

        /// <summary>True when every listener answers true, and when none listens.</summary>
        internal async Task<bool> QueryOrder(long orderId)
        {
            var listeners = onQueryOrder?.GetInvocationList().Cast<Func<long, Task<bool>>>() ?? Enumerable.Empty<Func<long, Task<bool>>>();
            foreach (var listener in listeners)
            {
                if (!await listener(orderId)) return false;
            }

            return true;
        }
    }

    /// <summary>The hub's "special" calls.</summary>
    public class AgentSpecial
    {
        /// <summary>How many times the player's privacy agreement was passed on.</summary>
        public int PrivacyAgreeCount { get; private set; }

        public void callPrivacyAgree()
        {
            PrivacyAgreeCount++;
        }
    }
}
