/*
 * Exercises the BraroNiaServiceCore built by NewCore against a BackendServer whose State each test
 * seeds before making the core. The tests cover initialization, which sets context headers and
 * applies the server's distro setting to the password grant type. They also cover announcement
 * time filtering, typed remote config, gift code exchange, questionnaire answers cached per token,
 * server time, and the per-game SdkCache. Several tests dispose the server midway to show which
 * calls fall back to defaults or cached values and which throw ApiException.
 */
using System;
using System.Linq;
using BraroNia.Backend;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Libs;
using CoreKit.Agent;
using CoreKit.Config;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    public class CoreServicesTests : IDisposable
    {
        readonly BackendServer server = BackendServer.Start();

        public void Dispose() => server.Dispose();

        [Fact]
        public void BootstrapSetsContextHeadersAndAppliesTheDistroSetting()
        {
            // Seeded before the core is made so EnsureInitialized reads it. AllowNewPlayer false
            // must become AllowRegister.Disabled, with the deny message as its warning.
            server.State.Distro = new BraroNia.Backend.DistroConfig { AllowNewPlayer = false, NewPlayerDenyMessage = "no new players" };
            var core = NewCore(server);

            Await(core.EnsureInitialized());

            // These are default headers on the shared HttpClient, so every later request the core
            // sends carries them.
            var headers = core.Client.Client.AsHttpClient().DefaultRequestHeaders;
            Assert.Equal(Config.Distro.Id, headers.GetValues("x-distro-id").Single());
            Assert.Equal(Config.Id, headers.GetValues("x-game-id").Single());
            Assert.Equal("English", headers.GetValues("x-game-lang").Single());
            // The English game language must produce an Accept-Language value with the en- prefix.
            Assert.StartsWith("en-", headers.AcceptLanguage.First().Value);
            var password = Config.Distro.GrantTypes.OfType<PasswordAuthGrantType>().Single();
            Assert.True(password.AllowRegister.Disabled);
            Assert.Equal("no new players", password.AllowRegister.DisabledWarning);
            Assert.Same(Config, SdkConfigManager.gameConfig);
            Assert.True(AgentHub.Instance.Inited);
        }

        [Fact]
        public void AnUnreachableDistroSettingLeavesRegistrationOpen()
        {
            var core = NewCore(server);
            // The server is gone before the call, yet SyncDistroSetting must still return a
            // setting with registration and login allowed.
            server.Dispose();

            var setting = Await(core.SyncDistroSetting());

            Assert.True(setting.AllowNewPlayer);
            Assert.True(setting.AllowLogin);
        }

        [Fact]
        public void AnnouncementsAreFilteredToTheirTimeWindow()
        {
            // Of the four entries, the first ended yesterday and the fourth starts tomorrow. Only
            // the second, whose window holds now, and the third, started with no end, qualify,
            // which gives the count of 2.
            var now = DateTimeOffset.UtcNow;
            server.State.Announcements = new[]
            {
                new AnnouncementEntry { AvailableSince = now.AddDays(-2), AvailableUntil = now.AddDays(-1) },
                new AnnouncementEntry { AvailableSince = now.AddDays(-1), AvailableUntil = now.AddDays(1) },
                new AnnouncementEntry { AvailableSince = now.AddDays(-1) },
                new AnnouncementEntry { AvailableSince = now.AddDays(1) },
            };
            var core = NewCore(server);

            var result = Await(core.FetchAnnouncements(now));

            Assert.True(result.IsOk());
            Assert.Equal(2, result.Data.Count);
            Assert.All(result.Data, a => Assert.True(a.AvailableSince <= now));
        }

        /// <summary>
        /// Public fields named as in the JSON keys, so the deserializer can fill them.
        /// </summary>
        public class GameSettings
        {
            public int Level;
            public string Name;
        }

        [Fact]
        public void RemoteConfigIsReadIntoAType()
        {
            server.State.Configurations = "{\"Level\":3,\"Name\":\"spring\"}";
            var core = NewCore(server);

            var result = Await(core.FetchServerDynamicConfig<GameSettings>());

            Assert.True(result.IsOk());
            Assert.Equal(3, result.Data.Level);
            Assert.Equal("spring", result.Data.Name);
        }

        [Fact]
        public void RemoteConfigOfAnotherShapeIsASerializationError()
        {
            // A JSON array cannot be read into this object type, so the result carries the
            // JsonSerializationError kind instead of throwing.
            server.State.Configurations = "[1,2]";
            var core = NewCore(server);

            var result = Await(core.FetchServerDynamicConfig<GameSettings>());

            Assert.False(result.IsOk());
            Assert.Equal(FetchConfigurationsErrorKind.JsonSerializationError, result.Error.Error);
        }

        [Fact]
        public void GiftCodeExchangeGivesThePayloadOrTheServerError()
        {
            var gift = server.State.AddGiftCode("SPRING", "{\"gems\":50}");
            var core = NewCore(server);

            var known = Await(core.ExchangeAsync("SPRING"));
            var unknown = Await(core.ExchangeAsync("WINTER"));

            Assert.True(known.IsOk());
            Assert.Equal("{\"gems\":50}", known.Data.PayLoad);
            Assert.Equal(gift.Id, known.Data.Guid);
            Assert.False(unknown.IsOk());
            // An unknown code comes back as an error result with status 404 and the code in its
            // message.
            Assert.Equal(404, unknown.Error.StatusCode);
            Assert.Contains("WINTER", unknown.Error.Message);
        }

        [Fact]
        public void QuestionnaireAnswerIsKeptInTheCache()
        {
            const string url = "https://survey.example/q1";
            server.State.Questionnaires[url] = new QuestionnaireEntry { Url = url };
            var core = NewCore(server);
            // IsAnswered is keyed by this context token, and the cache key checked below combines
            // the URL with it.
            core.Context.Token = "player-token";

            Assert.Equal(url, Await(core.GetQuestionnaire(url)));
            // An unknown questionnaire URL surfaces as an ApiException with status 404, not as an
            // error result.
            Assert.Equal(404, Assert.ThrowsAny<BraroNia.Services.Core.Errors.ApiException>(() => Await(core.GetQuestionnaire(url + "/unknown"))).StatusCode);
            Assert.False(Await(core.IsAnswered(url)));
            server.State.RecordAnswer("player-token", url);
            Assert.True(Await(core.IsAnswered(url)));
            // Once answered, the value 1 is cached under questionnaire_{url}_{token}, which is why
            // IsAnswered stays true after the server is disposed. An empty URL still gives false.
            Assert.Equal("1", core.Cache.GetString($"questionnaire_{url}_player-token"));
            server.Dispose();
            Assert.True(Await(core.IsAnswered(url)));
            Assert.False(Await(core.IsAnswered("")));
        }

        [Fact]
        public void ServerTimeComesFromTheServer()
        {
            var core = NewCore(server);

            var v2 = Await(core.GetUtcDateTimeFromRemoteServerV2());
            var plain = Await(core.GetUtcDateTimeFromRemoteServer());

            Assert.True(v2.IsOk());
            // Both server time calls must land within the last minute.
            Assert.InRange(v2.Data, DateTimeOffset.UtcNow.AddMinutes(-1), DateTimeOffset.UtcNow);
            Assert.InRange(plain, DateTimeOffset.UtcNow.AddMinutes(-1), DateTimeOffset.UtcNow);
            server.Dispose();
            // Without a server the plain variant throws ApiException instead of returning a value.
            Assert.ThrowsAny<BraroNia.Services.Core.Errors.ApiException>(() => Await(core.GetUtcDateTimeFromRemoteServer()));
        }

        [Fact]
        public void SdkCacheKeepsValuesPerGameInTheDataStore()
        {
            var core = NewCore(server);
            // An SdkCache for another game id must not see this game's values; its unset account
            // reads as an empty string.
            var other = new SdkCache("another-game");

            core.Cache.LastLoginSuccessAccount = "player@example.com";
            core.Cache.UsedAccounts = new System.Collections.Generic.List<string> { "a", "b" };
            DataHelper.Instance.WriteFile("notes/n.txt", "kept");

            Assert.Equal("player@example.com", new SdkCache(Config.Id).LastLoginSuccessAccount);
            Assert.Equal(new[] { "a", "b" }, new SdkCache(Config.Id).UsedAccounts);
            Assert.Equal("", other.LastLoginSuccessAccount);
            Assert.Equal("kept", DataHelper.Instance.ReadFile("notes/n.txt"));
            // PlayerPrefs.Reload reloads stored values, so the read after it shows the account was
            // persisted, not only held in memory.
            UnityEngine.PlayerPrefs.Reload();
            Assert.Equal("player@example.com", core.Cache.LastLoginSuccessAccount);
        }
    }
}
