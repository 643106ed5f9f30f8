/*
 * Bootstraps one service for the whole class through an xUnit class fixture. The fixture points
 * the game config's Endpoint at a fresh BackendServer first, so every request the service makes
 * goes to that server. The first test checks that later Bootstrap calls return the same instance.
 * It also checks that the service's configuration methods change the core's HTTP client headers,
 * its language and the integrations it builds. The second test drives one whole player session
 * through the Unity UI: privacy consent, SKU listing, phone registration and login, cloud save, a
 * mail claim and logout. Both tests share the fixture's single service, so each one sets the state
 * it needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BraroNia.Backend;
using BraroNia.MailService.V1;
using BraroNia.Privacy;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core;
using CoreKit.Config;
using Generated.LanreVio;
using UniRx;
using UnityEngine;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>The one BraroNiaService of the run, bootstrapped on the stand-in as a game does at its start.</summary>
    public sealed class ServiceFixture : IDisposable
    {
        public readonly BackendServer Server = BackendServer.Start();
        public readonly GameConfig Config;
        public readonly BraroNiaService Sdk;

        public ServiceFixture()
        {
            Engine.Attach();
            // GetSdk throwing before any Bootstrap call shows that no service exists yet, so the
            // instance awaited below is the one this fixture makes.
            Assert.ThrowsAny<Exception>(() => BraroNiaService.GetSdk());
            Config = ConfigManager.From("GameConfig");
            // The endpoint is overwritten before Bootstrap reads the config; the first test later
            // expects the HTTP client's BaseAddress to equal this URL.
            Config.Distro.BuildConfig.appParams["Endpoint"] = Server.BaseUrl;
            SdkConfigManager.gameConfig = Config;
            // Both Bootstrap calls start before either is awaited. The second must still be
            // pending while the first initializes, and both must yield the same instance, so
            // concurrent starts share one initialization.
            var first = BraroNiaService.Bootstrap(SystemLanguage.English);
            var second = BraroNiaService.Bootstrap(SystemLanguage.English);
            Assert.False(second.IsCompleted, "a call during the first one's initialization waits for an initialized service");
            Sdk = Await(first);
            Assert.Same(Sdk, Await(second));
        }

        /// <summary>
        /// The server lives as long as the fixture, so both tests in the class see the same server
        /// state.
        /// </summary>
        public void Dispose() => Server.Dispose();
    }

    /// <summary>The start's own calls, through BraroNiaService.Bootstrap, and one run of the whole program.</summary>
    public class BraroNiaServiceTests : ScreenTests, IClassFixture<ServiceFixture>
    {
        readonly ServiceFixture fixture;
        /// <summary>
        /// The fixture's server under a shorter name; its State is where tests seed SKUs and read
        /// the SMS codes that were sent.
        /// </summary>
        readonly BackendServer backend;

        public BraroNiaServiceTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
            backend = fixture.Server;
        }

        [Fact]
        public void BootstrapMakesOneServiceThatTheGameThenConfigures()
        {
            Engine.Attach();
            var sdk = fixture.Sdk;
            // A later Bootstrap returns the existing service even with another language, and no
            // new one is made.
            Assert.Same(sdk, Await(BraroNiaService.Bootstrap(SystemLanguage.French)));
            Assert.Same(sdk, BraroNiaService.GetSdk());
            Assert.Equal(new Uri(backend.BaseUrl), sdk.Core.Client.Client.AsHttpClient().BaseAddress);

            // Adding the same context key twice must leave one header value, the last one, so
            // AddContext replaces the value rather than appending it.
            sdk.AddContext("x-test", "1");
            sdk.AddContext("x-test", "2");
            Assert.Equal(new[] { "2" }, sdk.Core.Client.Client.AsHttpClient().DefaultRequestHeaders.GetValues("x-test"));

            // GameLang becomes the enum's name. The language is switched back to English because
            // the fixture's service is shared with the other test.
            sdk.SwitchCoreLanguage(SystemLanguage.Vietnamese);
            Assert.Equal("Vietnamese", sdk.Core.Context.GameLang);
            sdk.SwitchCoreLanguage(SystemLanguage.English);

            // The cloud save channel is derived from Application.identifier when
            // AddCloudSaveIntegration runs, so the identifier is set before each call. A package
            // name with this suffix maps to its own channel.
            Application.identifier = "com.braronia.zhmr.huawei";
            sdk.AddCloudSaveIntegration();
            Assert.Equal("HuaWei", sdk.CloudSave.GetChannelName());
            // The iOS package's channel follows the device's region (IOSUtil, from this machine's locale).
            Application.identifier = "com.braronia.otherworld";
            IOSUtilTests.SetEnv("LC_ALL", "zh_CN.UTF-8", 1);
            Assert.Equal("IOSCN", sdk.AddCloudSaveIntegration().CloudSave.GetChannelName());
            IOSUtilTests.SetEnv("LC_ALL", "en_US.UTF-8", 1);
            Assert.Equal("IOS", sdk.AddCloudSaveIntegration().CloudSave.GetChannelName());
            // LC_ALL is unset afterwards so later locale-dependent checks do not see the forced
            // region.
            IOSUtilTests.UnsetEnv("LC_ALL");

            // The gateway URL is read from appParams when AddRealNameIntegration runs, so it is
            // written first.
            fixture.Config.Distro.BuildConfig.appParams["RealNameGateway"] = backend.BaseUrl + "/realname";
            sdk.AddRealNameIntegration();
            Assert.Equal(backend.BaseUrl + "/realname", sdk.RealName.GatewayUrl);
        }

        [Fact]
        public void OneRunFromPrivacyToLogout()
        {
            FreshStart();
            var privacy = Path.Combine(Application.persistentDataPath, "Privacy");
            // Removes any privacy state under persistentDataPath left by earlier runs before the
            // privacy window is expected to open.
            if (Directory.Exists(privacy)) Directory.Delete(privacy, true);
            var sdk = fixture.Sdk;
            // One consumable SKU is seeded, so the listing below must return exactly this one.
            var sku = backend.State.Pay.AddSku(new SkuEntry { Name = "100 gems", Type = SkuKind.Consumable, PayType = PayKind.GooglePlay, ItemConfig = "{\"productId\":\"gems\"}", Price = 0.99m, Currency = "USD" });

            sdk.AddAgreementIntegration();
            // The returned result completes only after the agree button is clicked. The window is
            // waited for, then given one more frame before the click.
            var gate = PrivacyViewManager.Instance.InitWithCommonHttpClient();
            Assert.True(Engine.RunUntil(() => GameObject.Find("PrivacyPopWindow(Clone)") != null, 20), "privacy window");
            Engine.Frame();
            Assert.True(UnityEngine.EventSystems.EventSystem.Click(GameObject.Find("PrivacyPopWindow(Clone)").transform.Find("content/agreeButton").gameObject));
            Assert.True(Await(gate).isOK);

            // Accounts first: Payment takes the account state from it.
            sdk.AddAccountsIntegration();
            // Resets request throttling so the ListSku below is not refused because of calls made
            // earlier in the run.
            ClearThrottles();
            sdk.AddRealNameIntegration().AddPaymentIntegration(true).AddMailIntegration().AddCloudSaveIntegration().ArenaIntegration();
            // SKUs listed (no login needed).
            var listed = Await(sdk.Payment.ListSku());
            Assert.True(listed.IsOk(), listed.Error?.Error.ToString());
            Assert.Equal(sku.Id, listed.Data.Single().Id);

            // Login only starts the flow and opens the panel; its outcome is not awaited but seen
            // through AccountStateManager.Instance.HasLoggedIn.
            sdk.Accounts.Login().Subscribe();
            Until(() => Shown("AccountLoginView"), "login panel");
            Engine.Frame();

            // A phone registered in the window's two steps, then logged in on its login panel.
            const string Step1 = "PhoneRegisteView/TwoStepRegiste/Step1/", Step2 = "PhoneRegisteView/TwoStepRegiste/Step2/";
            Click("AccountLoginView/SundryContent/GotoPhoneRegisteViewBtn");
            Type(Step1 + "PhoneNumberInputField", Phone);
            Click(Step1 + "PrivacyTog");
            Click(Step1 + "SendSmsBtn");
            Confirm();
            // The server records the code under the number with its +86 prefix, so that form is
            // used to read it back.
            Until(() => backend.State.Accounts.LastCode("+86 " + Phone) != null, "code sent");
            Type(Step1 + "SmsInputField", backend.State.Accounts.LastCode("+86 " + Phone));
            Click(Step1 + "ConfirmSmsBtn");
            Until(() => Shown(Step2 + "PasswordInputField"), "step 2");
            Type(Step2 + "PasswordInputField", Password);
            Type(Step2 + "ConfirmPasswordInputField", Password);
            Click(Step2 + "SetPasswordBtn");
            Until(() => Shown("AccountLoginView"), "back to login");
            const string Tab = "AccountLoginView/AccountLoginContent/";
            Type(Tab + "AccountContent/AccountInputField", Phone);
            Type(Tab + "PasswordContent/PasswordInputField", Password);
            // The toggle is clicked only when it is off, since clicking an already-on toggle would
            // uncheck it.
            if (!Node(Tab + "PrivacyTog").GetComponent<UnityEngine.UI.Toggle>().isOn) Click(Tab + "PrivacyTog");
            Click(Tab + "LoginBtn");
            Until(() => AccountStateManager.Instance.HasLoggedIn, "logged in");
            // The server's account entry is needed to address the mail added below.
            var account = backend.State.Accounts.FindByPhone("+86 " + Phone);

            // Cloud save, set from the login by its handler: an upload and a download.
            Until(() => sdk.CloudSave.CloudSaveUrl != null, "cloud save set from the login");
            Assert.True(Await(sdk.CloudSave.UploadCloudSaveAsync("{\"level\":7}", "")).IsOk());
            Assert.Equal("{\"level\":7}", Await(sdk.CloudSave.CheckSaveMacAndGetGameData()).Data.GameData);

            // A mail accepted, with its items claimed.
            backend.State.Mail.Add(account.Id, new MailEntry { Title = "gift", Attachments = new List<MailAttachment> { new MailAttachment { Id = "gem", Count = 5 } } });
            var mails = Await(sdk.Mail.GetMailsAsync(new GetMailsRequest())).Mails;
            List<ClaimedPlatformGameItems> claimed = null;
            // The handler is attached only around AcceptAttachmentsAsync and removed right after,
            // so it does not stay on the static event. If the event never fires, claimed stays
            // null and the check below throws.
            Action<List<ClaimedPlatformGameItems>> onClaim = items => claimed = items;
            SdkEvents.OnMailClaim += onClaim;
            Await(sdk.Mail.AcceptAttachmentsAsync(new AcceptAttachmentsRequest { MailBoxIds = mails.Select(m => m.MailBox.MailBoxId).ToList() }));
            SdkEvents.OnMailClaim -= onClaim;
            Assert.Equal(5, claimed.Single().PlatformGameItems.Single().Count);


            // Logout clears cloud save.
            AccountSdkController.LogoutAll();
            Assert.Null(sdk.CloudSave.CloudSaveUrl);
        }
    }
}
