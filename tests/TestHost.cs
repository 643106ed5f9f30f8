using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BraroNia.Backend;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core;
using UniRx;
using UnityEngine;

namespace Program.Tests
{
    /// <summary>
    /// Plays Unity's part for the tests: a persistent data folder of their own, the backend
    /// stand-in on a free port, the core built as BraroNiaService builds it, and frames pumped
    /// until what a test waits for has happened.
    /// </summary>
    public static class TestHost
    {
        [ModuleInitializer]
        internal static void Init()
        {
            var dir = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
            Environment.SetEnvironmentVariable("UNITY_LOG_QUIET", "1");
            UnityEngine.Debug.Quiet = true;
        }

        /// <summary>The config that the last NewCore handed to the core.</summary>
        public static CoreKit.Config.GameConfig Config { get; private set; }

        /// <summary>On the engine's main thread first: the core's awaits must come back to it, not to the test
        /// runner's context, which waits for them after the test and would hang once the engine context is current.</summary>
        public static BraroNiaServiceCore NewCore(BackendServer server, string language = "English")
        {
            Engine.Attach();
            var config = Config = ConfigManager.From("GameConfig");
            var core = new BraroNiaServiceCore(server.BaseUrl, language, config);
            core.Context.PrepareHttpClient(core.Client.Client.AsHttpClient());
            return core;
        }

        /// <summary>Forgets the click throttle's history of earlier tests. After the account SDK is up: the throttle reads
        /// its history through it.</summary>
        public static void ClearThrottles()
        {
            foreach (var tag in new[] { AccountSdkController.LOGINTAG, AccountSdkController.REGISTETAG, AccountSdkController.CLICKFORGETPASSWORDTAG,
                         AccountSdkController.SENDSMSCODETAG, AccountSdkController.VERIFYSMSCODETAG })
                BraroNia.Services.Accounts.Utils.FrequentCheckUtil.GetDateCache(tag).Clear();
        }

        /// <summary>Logs in by phone or e-mail and password through the account SDK, bootstrapped on the core as
        /// AddAccountsIntegration does (the click throttle's history cleared).</summary>
        public static void LogInThroughSdk(BraroNiaServiceCore core, string account, string password)
        {
            Engine.Attach();
            BraroNia.Services.Accounts.AccountSdk.Bootstrap(new BraroNia.Services.Accounts.AccountSdkConfig { Core = core, Config = Config });
            ClearThrottles();
            var (ok, message) = Await(AccountSdkController.EmailOrPhoneLogin(account, password));
            Assert.True(ok, message);
        }

        public static T Await<T>(Task<T> task)
        {
            Assert.True(Engine.RunUntil(() => task.IsCompleted, 20), "timed out");
            return task.GetAwaiter().GetResult();
        }

        public static void Await(Task task)
        {
            Assert.True(Engine.RunUntil(() => task.IsCompleted, 20), "timed out");
            task.GetAwaiter().GetResult();
        }

        public static T Await<T>(IObservable<T> source) => Await(source.ToTask());
    }
}
