using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BraroNia.Backend;
using BraroNia.Services.Accounts;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Utils.UI;
using CoreKit.Config;
using UnityEngine;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>The account SDK's bind, inspect, web-page and deactivation calls, bootstrapped as AddAccountsIntegration does.</summary>
    public class AccountSdkBindTests : IDisposable
    {
        const string Email = "player@mail.example.com", Password = "abcd1234";
        readonly BackendServer server = BackendServer.Start();
        /// <summary>
        /// Assigned only by SignedIn, and replaced on each call.
        /// </summary>
        AccountSdk sdk;

        public void Dispose()
        {
            while (GameObject.Find("AccountsCanvas") is GameObject canvas) UnityEngine.Object.DestroyImmediate(canvas);
            server.Dispose();
        }

        AccountStateManager SignedIn(string email = Email)
        {
            server.State.Accounts.Add(email: email, password: Password);
            // Each call bootstraps a new SDK on a new core and replaces sdk. After the second
            // SignedIn in the bind test, Inspect and Bind therefore go through the second account.
            sdk = AccountSdk.Bootstrap(new AccountSdkConfig { Core = NewCore(server), Config = Config });
            ClearThrottles();
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(email, Password)).Item1);
            return AccountStateManager.Instance;
        }

        /// <summary>
        /// Sends the JSON as unpadded base64url. The UTF-8 bytes are base64-encoded, '=' padding is
        /// trimmed, '+' becomes '-' and '/' becomes '_'. For example, "{}" is bytes 7B 7D, base64
        /// "e30=", sent as "e30".
        /// </summary>
        static Dictionary<string, string> PageMessage(string action, string json) => new()
        {
            ["action-name"] = action,
            ["data"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_'),
        };

        [Theory]
        [InlineData(UniversalSdkType.Google)]
        [InlineData(UniversalSdkType.Apple)]
        public void BindAndInspectTheChannelIdentity(UniversalSdkType type)
        {
            var state = SignedIn();
            // The agent's PlayerId is read before binding, because the server account must then
            // hold exactly this value: in AppleSub for Apple, GooglePlayOpenId for Google.
            var player = CoreKit.Agent.AgentHub.Instance.GetAccountAgent(type).PlayerId;
            Assert.True(Await(sdk.Bind(type)).IsOk());
            var account = server.State.Accounts.FindById(state.State.User.Id);
            Assert.Equal(player, type == UniversalSdkType.Apple ? account.AppleSub : account.GooglePlayOpenId);
            Assert.True(Await(sdk.Inspect(type)).Unwrap().Ok);

            AccountSdkController.LogoutAll();
            SignedIn("other@mail.example.com");
            // The agent still comes from the AgentHub singleton, so the second account presents
            // the identity already bound to the first. Inspect reports not Ok and Bind fails with
            // AlreadyExists.
            Assert.False(Await(sdk.Inspect(type)).Unwrap().Ok);
            Assert.Equal(AccountSdk.BindErrorKind.AlreadyExists, Await(sdk.Bind(type)).Error.Error);
        }

        [Fact]
        public void BindPhoneAndEmailThroughTheirPages()
        {
            var state = SignedIn();
            var page = state.Core.WebViewClient;
            var events = new List<string>();
            // The handlers record the status they are given. The assertion below expects 0 for the
            // bind-phone-success message and 1 for bind-email-failure.
            SdkEvents.OnBindPhone = (s, data) => events.Add("phone " + s + " " + data);
            SdkEvents.OnBindEmail = (s, data) => events.Add("email " + s + " " + data);

            sdk.BindPhone();
            Assert.True(page.IsVisible);
            Assert.Contains("redirectTo=/bind-phone", page.Url);
            page.SimulatePageLoadFinish();
            Assert.Equal(state.Core.Context.Token, page.LastInjectedToken);
            page.SimulateJSMessage("send-message", PageMessage("bind-phone-success", "{\"phone\":\"+86 13800138000\"}"));
            page.SimulateJSMessage("close");
            Assert.Equal("+86 13800138000", state.State.User.Phone);

            sdk.BindEmail();
            Assert.Contains("redirectTo=/bind-email", page.Url);
            page.SimulateJSMessage("send-message", PageMessage("bind-email-failure", "{\"reason\":\"taken\"}"));
            page.SimulateJSMessage("close");
            Assert.False(page.IsVisible);
            Assert.Equal(new[] { "phone 0 {\"phone\":\"+86 13800138000\"}", "email 1 {\"reason\":\"taken\"}" }, events);
            // SdkEvents handlers are static and outlive this test instance, so they are cleared at
            // the end.
            SdkEvents.OnBindPhone = SdkEvents.OnBindEmail = null;
        }

        [Fact]
        public void LogOffThroughItsPageEndsTheSession()
        {
            var state = SignedIn();
            var page = state.Core.WebViewClient;
            LogOffExtra loggedOff = null;
            Action<bool, LogOffExtra> onLogOff = (_, extra) => loggedOff = extra;
            // The handler is added with += and removed in finally, so it never outlives the test
            // even when an assertion throws.
            SdkEvents.LogoffAction += onLogOff;
            try
            {
                sdk.LogOff();
                Assert.Contains("redirectTo=/new-logoff-account", page.Url);
                page.SimulatePageLoadFinish();
                Assert.Equal(state.Core.Context.Token, page.LastInjectedToken);
                // The page deactivates the account with the injected token, then reports it.
                server.State.Accounts.Deactivate(server.State.Accounts.FindByEmail(Email));
                page.SimulateJSMessage("logoff-finished", new Dictionary<string, string> { ["type"] = "success" });
                Assert.Equal("success", loggedOff?.State);
                Assert.False(state.HasLoggedIn);
            }
            finally
            {
                SdkEvents.LogoffAction -= onLogOff;
            }
        }

        [Fact]
        public void ADeactivatingAccountIsRefusedThenReactivated()
        {
            var state = SignedIn();
            AccountSdkController.LogoutAll();
            server.State.Accounts.Deactivate(server.State.Accounts.FindByEmail(Email));
            ClearThrottles();
            Assert.False(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
            Assert.False(state.HasLoggedIn);

            // The dialog's reactivate button cancels the deactivation.
            var dialog = UnityEngine.Object.FindObjectsOfType<UIWindowDialog>().Last();
            Assert.True(UnityEngine.EventSystems.EventSystem.Click(dialog.AgreeBtn.gameObject));
            // The reactivation is not awaited, so the engine runs until the server shows
            // DeactivatedAt cleared. If that never happens, the assertion fails with
            // "reactivated".
            Assert.True(Engine.RunUntil(() => server.State.Accounts.FindByEmail(Email).DeactivatedAt == null, 20), "reactivated");
            ClearThrottles();
            Assert.True(Await(AccountSdkController.EmailOrPhoneLogin(Email, Password)).Item1);
        }
    }
}
