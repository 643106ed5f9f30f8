using System;
using System.Linq;
using BraroNia.Backend;
using BraroNia.Services.Core;
using CoreKit.Config;
using Generated.LanreVio;
using UnityEngine;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>The start's own calls, through BraroNiaService.Bootstrap on the stand-in.</summary>
    public class BraroNiaServiceTests : IDisposable
    {
        readonly BackendServer server = BackendServer.Start();

        public void Dispose() => server.Dispose();

        [Fact]
        public void BootstrapMakesOneServiceThatTheGameThenConfigures()
        {
            Engine.Attach();
            Assert.ThrowsAny<Exception>(() => BraroNiaService.GetSdk());
            var config = ConfigManager.From("GameConfig");
            config.Distro.BuildConfig.appParams["Endpoint"] = server.BaseUrl;
            SdkConfigManager.gameConfig = config;

            var sdk = Await(BraroNiaService.Bootstrap(SystemLanguage.English));
            Assert.Same(sdk, Await(BraroNiaService.Bootstrap(SystemLanguage.French)));
            Assert.Same(sdk, BraroNiaService.GetSdk());
            Assert.Equal(new Uri(server.BaseUrl), sdk.Core.Client.Client.AsHttpClient().BaseAddress);

            sdk.AddContext("x-test", "1");
            sdk.AddContext("x-test", "2");
            Assert.Equal(new[] { "2" }, sdk.Core.Client.Client.AsHttpClient().DefaultRequestHeaders.GetValues("x-test"));

            sdk.SwitchCoreLanguage(SystemLanguage.Vietnamese);
            Assert.Equal("Vietnamese", sdk.Core.Context.GameLang);

            Application.identifier = "com.braronia.zhmr.huawei";
            sdk.AddCloudSaveIntegration();
            Assert.Equal("HuaWei", sdk.CloudSave.GetChannelName());

            config.Distro.BuildConfig.appParams["RealNameGateway"] = server.BaseUrl + "/realname";
            sdk.AddRealNameIntegration();
            Assert.Equal(server.BaseUrl + "/realname", sdk.RealName.GatewayUrl);
        }
    }
}
