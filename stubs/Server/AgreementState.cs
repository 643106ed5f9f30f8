// Stand-in for the backend's privacy agreements: what GET /Agreement/Agreements answers, and the agreement pages.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace BraroNia.Backend
{
    public sealed class AgreementSet
    {
        /// <summary>Changes whenever the agreements change; the client asks for consent again when it does.</summary>
        public string Id { get; set; } = "1";

        /// <summary>The consent dialog's texts and modalVisible; null leaves it out of the answer.</summary>
        public JsonObject ModalConfig { get; set; } = new JsonObject
        {
            ["title"] = "Privacy",
            ["text"] = "Please read the 《User Agreement》 and the 《Privacy Policy》 before you play.",
            ["agreeButton"] = "Agree",
            ["exitButton"] = "Exit",
            ["cancelButton"] = "Cancel",
            ["disagreeButton"] = "Withdraw consent",
            ["warningTitle"] = "Withdraw consent",
            ["warningDesc"] = "The game closes and asks again at its next start.",
            ["resetAndExitButton"] = "Withdraw and exit",
            ["modalVisible"] = true,
        };

        public List<AgreementEntry> Agreements { get; set; } = new List<AgreementEntry>
        {
            new AgreementEntry { Name = "《User Agreement》", Page = "user", IsAuthorized = true },
            new AgreementEntry { Name = "《Privacy Policy》", Page = "privacy", IsAuthorized = true },
            new AgreementEntry { Name = "《Third-party SDKs》", Page = "sdks", IsAuthorized = false },
        };
    }

    public sealed class AgreementEntry
    {
        public string Name { get; set; }
        /// <summary>The page's key: it is served at /Agreement/Pages/{Page}.</summary>
        public string Page { get; set; }
        public bool IsAuthorized { get; set; }
    }
}
