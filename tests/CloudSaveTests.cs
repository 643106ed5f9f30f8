/*
 * Tests the cloud save client against a BackendServer, with one account seeded by phone and
 * password. LogInOn does a real login through UserAuthClient and records it in
 * AccountStateManager. It then copies the reply's legacy gateway host and token, the user id and a
 * device id into a new client. A client from NewClient alone has none of these. The tests cover
 * refusal before login, an upload and download round trip, a second device taking over the record,
 * a corrupted stored hash, and the forbid check.
 */
using System;
using BraroNia.Backend;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core;
using BraroNia.Services.UserAuthService;
using CoreKit.Config;
using Generated.LanreVio;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>
    /// CloudSaveClient as BraroNiaService's AddCloudSaveIntegration builds it, set from a login as its
    /// login handler does, against the backend stand-in's legacy gateway (POST /client_rpc).
    /// </summary>
    public class CloudSaveTests : IDisposable
    {
        const string Phone = "+86 13800138000";
        const string Save = "{\"level\":3,\"gems\":120}";
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own server, core and account.
        /// </summary>
        readonly BackendServer server = BackendServer.Start();
        readonly BraroNiaServiceCore core;
        readonly AccountEntry account;

        public CloudSaveTests()
        {
            core = NewCore(server);
            account = server.State.Accounts.Add(phone: Phone, password: "secret1");
            // Replacing the shared AccountStateManager.Instance keeps login state from other tests
            // out of these ones.
            AccountStateManager.Instance = new AccountStateManager(core, Config);
        }

        public void Dispose() => server.Dispose();

        CloudSaveClient NewClient()
        {
            var client = new CloudSaveClient("", core);
            // This channel name is joined by an underscore to the device id to form the record's
            // Mac, as the second-device test checks.
            client.SetChannelName("TapTap");
            client.SetGameVersion("1.0.0");
            return client;
        }

        /// <summary>Logs in through UserAuthClient and hands the client what the account SDK's login gives.</summary>
        CloudSaveClient LogInOn(string deviceId)
        {
            var http = core.Client.Client.AsHttpClient();
            var reply = Await(new UserAuthClient(http.BaseAddress.ToString(), http).LoginAsync(
                new LoginArgs { Account = Phone, Password = "secret1", LoginType = UniversalSdkType.BraroNiaPhone }));
            // The login is recorded before the client is built, matching what the account SDK's
            // login gives the client.
            AccountStateManager.Instance.Login(UniversalSdkType.BraroNiaPhone, reply);
            var client = NewClient();
            client.SetOverrideUrl(reply.LegacyGateway.Host);
            client.SetToken(reply.LegacyGateway.Token);
            client.SetUid(reply.User.Id.ToString());
            client.SetDeviceId(deviceId);
            return client;
        }

        [Fact]
        public void RefusedBeforeALogin()
        {
            // With no token or uid set, the client must report error code 1000.
            Assert.Equal(1000, Await(NewClient().CheckSaveMacAndGetGameData()).Error.ErrorCode);
        }

        [Fact]
        public void UploadThenDownloadOnTheSameDevice()
        {
            var client = LogInOn("device-a");

            Assert.True(Await(client.UploadCloudSaveAsync(Save, "extra")).IsOk());
            var download = Await(client.CheckSaveMacAndGetGameData());

            Assert.True(download.IsOk());
            Assert.Equal(Save, download.Data.GameData);
        }

        [Fact]
        public void AnotherDevicesRecordIsUnboundAndDownloaded()
        {
            var first = LogInOn("device-a");
            Await(first.UploadCloudSaveAsync(Save, ""));
            var second = LogInOn("device-b");

            // Downloading on the second device rebinds the record to that device's Mac, so the
            // first client's next upload is rejected with Record_different_device.
            var download = Await(second.CheckSaveMacAndGetGameData());

            Assert.Equal(Save, download.Data.GameData);
            Assert.Equal("TapTap_device-b", server.State.CloudSave.Find(account.Id).Mac);
            Assert.Equal((int)Err.Record_different_device, Await(first.UploadCloudSaveAsync(Save, "")).Error.ErrorCode);
        }

        [Fact]
        public void ABrokenHashIsRefused()
        {
            var client = LogInOn("device-a");
            Await(client.UploadCloudSaveAsync(Save, ""));
            // Flipping the lowest bit of the stored hash makes it disagree with the saved data, so
            // the read must report 9005.
            server.State.CloudSave.Find(account.Id).Hash ^= 1;

            Assert.Equal(9005, Await(client.GetCloudSaveAsync()).Error.ErrorCode);
        }

        [Fact]
        public void ForbidCheck()
        {
            var client = LogInOn("device-a");
            // With the server limit at 1000 gems, a check that reports 5000 gems must be flagged,
            // so Data is true.
            server.State.CloudSave.MaxGemCount = 1000;

            Assert.True(Await(client.CheckForbid(Save, 5000, 3)).Data);
        }
    }
}
