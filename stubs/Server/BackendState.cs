// Stand-in for the game backend's data: what the server answers from, held in memory. Tests set it
// in-process; a run can seed it from a JSON file (see ApplySeed).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BraroNia.Backend
{
    /// <summary>
    /// Everything the server knows. Settable members are read once per request, so replacing a
    /// value (or a whole list) takes effect for the next request.
    /// </summary>
    public sealed class BackendState
    {
        /// <summary>What POST /Distro/Setting answers.</summary>
        public DistroConfig Distro { get; set; } = new DistroConfig();

        /// <summary>Every announcement; POST /Announcement/Announcements returns them all, the client filters by time.</summary>
        public IReadOnlyList<AnnouncementEntry> Announcements { get; set; } = Array.Empty<AnnouncementEntry>();

        /// <summary>The remote configuration, one JSON document as text (the client parses it).</summary>
        public string Configurations { get; set; } = "{}";

        /// <summary>Gift code → what it grants. A code can be redeemed any number of times, by anyone.</summary>
        public ConcurrentDictionary<string, GiftCodeEntry> GiftCodes { get; } = new ConcurrentDictionary<string, GiftCodeEntry>();

        /// <summary>The url a client asks with → the questionnaire it names.</summary>
        public ConcurrentDictionary<string, QuestionnaireEntry> Questionnaires { get; } = new ConcurrentDictionary<string, QuestionnaireEntry>();

        /// <summary>Accounts, sessions, and the codes sent by SMS or e-mail (Accounts.SentCodes, Accounts.LastCode).</summary>
        public AccountStore Accounts { get; } = new AccountStore();

        /// <summary>The mailboxes, by account id.</summary>
        public MailStore Mail { get; } = new MailStore();

        /// <summary>What GET /Agreement/Agreements answers; null: the service is down.</summary>
        public AgreementSet Agreement { get; set; } = new AgreementSet();

        /// <summary>The arena's rooms.</summary>
        public ArenaStore Arena { get; } = new ArenaStore();

        /// <summary>The game's own services: save summaries, feature toggles, lamp activity, daily challenges.</summary>
        public GameStore Game { get; } = new GameStore();

        /// <summary>The cloud saves by account id, with their device binding, and the forbid rule.</summary>
        public CloudSaveStore CloudSave { get; } = new CloudSaveStore();

        /// <summary>The SKUs on sale and the players' orders.</summary>
        public PayStore Pay { get; } = new PayStore();

        // Player key (Api.Player: the account id of a live session, else the bearer token; "" without one) → urls answered.
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, bool>> answered =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, bool>>();

        public GiftCodeEntry AddGiftCode(string code, string content)
        {
            var gift = new GiftCodeEntry { Content = content, Id = Guid.NewGuid() };
            GiftCodes[code] = gift;
            return gift;
        }

        /// <summary>Records that the player has answered the questionnaire named by url.</summary>
        public void RecordAnswer(string player, string url) =>
            answered.GetOrAdd(player ?? "", _ => new ConcurrentDictionary<string, bool>())[url] = true;

        public bool HasAnswered(string player, string url) =>
            answered.TryGetValue(player ?? "", out var urls) && urls.ContainsKey(url);

        /// <summary>
        /// Reads a seed file (all sections optional):
        /// <code>
        /// { "distro": { "allowLogin": true, "allowNewPlayer": false, "loginDenyMessage": "...", "newPlayerDenyMessage": "..." },
        ///   "announcements": [ { "availableSince": "2024-01-01T00:00:00Z", "availableUntil": null } ],
        ///   "configurations": { ...any JSON... }            (or a string holding JSON),
        ///   "giftCodes": { "CODE": { "content": "...", "id": "optional guid" } },
        ///   "questionnaires": { "url": { "url": "https://page" } },
        ///   "answered": { "player key or bearer token": [ "url", ... ] },
        ///   "accounts": [ { "phone": "+86 13800138000", "email": "a@b.example", "password": "...",
        ///                   "mails": [ { "title": "...", "attachments": [ { "id": "gem", "count": 5 } ], ... } ] } ],
        ///   "oneKeyNumbers": { "one-key token": "+86 13800138000" },
        ///   "agreement": { "id": "2", "modalConfig": { "title": "...", "text": "...", "modalVisible": true, ... },
        ///                  "agreements": [ { "name": "《...》", "page": "key", "isAuthorized": true } ] },
        ///   "skus": [ { "name": "...", "type": "Consumable", "pay_type": "GooglePlay", "item_config": "{\"productId\":\"gems_100\"}",
        ///               "price": 4.99, "currency": "USD", "id": "optional guid", "loc_price": "optional" } ] }
        /// </code>
        /// Accounts get ids from 100001 in order; a seeded e-mail counts as validated.
        /// </summary>
        public void LoadSeed(string path) => ApplySeed(File.ReadAllText(path));

        public void ApplySeed(string json)
        {
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            var root = doc.RootElement;
            var options = Api.Json;
            if (root.TryGetProperty("distro", out var distro))
                Distro = distro.Deserialize<DistroConfig>(options);
            if (root.TryGetProperty("announcements", out var announcements))
                Announcements = announcements.Deserialize<List<AnnouncementEntry>>(options);
            if (root.TryGetProperty("configurations", out var configurations))
                Configurations = configurations.ValueKind == JsonValueKind.String ? configurations.GetString() : configurations.GetRawText();
            if (root.TryGetProperty("giftCodes", out var giftCodes))
                foreach (var code in giftCodes.EnumerateObject())
                {
                    var gift = code.Value.Deserialize<GiftCodeEntry>(options);
                    if (gift.Id == Guid.Empty) gift.Id = Guid.NewGuid();
                    GiftCodes[code.Name] = gift;
                }
            if (root.TryGetProperty("questionnaires", out var questionnaires))
                foreach (var q in questionnaires.EnumerateObject())
                    Questionnaires[q.Name] = q.Value.Deserialize<QuestionnaireEntry>(options);
            if (root.TryGetProperty("answered", out var answeredSeed))
                foreach (var player in answeredSeed.EnumerateObject())
                    foreach (var url in player.Value.EnumerateArray())
                        RecordAnswer(player.Name, url.GetString());
            if (root.TryGetProperty("accounts", out var accounts))
                foreach (var seed in accounts.EnumerateArray())
                {
                    var account = Accounts.Add(Text(seed, "phone"), Text(seed, "email"), Text(seed, "password"));
                    if (seed.TryGetProperty("mails", out var mails))
                        foreach (var mail in mails.Deserialize<List<MailEntry>>(options))
                            Mail.Add(account.Id, mail);
                }
            if (root.TryGetProperty("agreement", out var agreement))
                Agreement = agreement.Deserialize<AgreementSet>(options);
            if (root.TryGetProperty("oneKeyNumbers", out var oneKeyNumbers))
                foreach (var number in oneKeyNumbers.EnumerateObject())
                    Accounts.OneKeyNumbers[number.Name] = number.Value.GetString();
            if (root.TryGetProperty("skus", out var skus))
                foreach (var sku in skus.Deserialize<List<SkuEntry>>(options))
                    Pay.AddSku(sku);
        }

        static string Text(JsonElement element, string name) =>
            element.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
    }

    // The types below are both the state and the JSON that the server sends (names as the clients read them).

    public sealed class DistroConfig
    {
        [JsonPropertyName("loginDenyMessage")] public string LoginDenyMessage { get; set; }
        [JsonPropertyName("newPlayerDenyMessage")] public string NewPlayerDenyMessage { get; set; }
        [JsonPropertyName("allowLogin")] public bool AllowLogin { get; set; } = true;
        [JsonPropertyName("allowNewPlayer")] public bool AllowNewPlayer { get; set; } = true;
    }

    public sealed class AnnouncementEntry
    {
        [JsonPropertyName("availableSince")] public DateTimeOffset AvailableSince { get; set; }
        /// <summary>Null: no end.</summary>
        [JsonPropertyName("availableUntil")] public DateTimeOffset? AvailableUntil { get; set; }
    }

    public sealed class GiftCodeEntry
    {
        [JsonPropertyName("content")] public string Content { get; set; }
        [JsonPropertyName("id")] public Guid Id { get; set; }
    }

    public sealed class QuestionnaireEntry
    {
        [JsonPropertyName("url")] public string Url { get; set; }
    }
}
