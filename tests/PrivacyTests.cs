/*
 * Tests the privacy consent gate end to end against a local backend. Each test builds a fresh
 * service core, points the shared PrivacyViewManager singleton at it, calls the gate and clicks
 * the windows it shows by their hierarchy paths. The manager is a singleton and consent is stored
 * under persistentDataPath/Privacy, so the constructor wipes that folder and Dispose destroys
 * leftover windows; without this, one test's consent or open window would leak into the next.
 * Assertions read window texts, the stored grant file, AgentHub counters and the web view client.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BraroNia.Agreement.V1;
using BraroNia.Backend;
using BraroNia.Privacy;
using BraroNia.Services.Core;
using BraroNia.Utils.TMPExtension;
using CoreKit.Agent;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>The privacy consent gate and windows, driven as a player does, with the manager's clients set as
    /// AddAgreementIntegration sets them.</summary>
    public class PrivacyTests : IDisposable
    {
        /// <summary>
        /// One backend per test instance, stopped in Dispose after the windows are gone.
        /// </summary>
        readonly BackendServer server = BackendServer.Start();
        readonly BraroNiaServiceCore core;

        public PrivacyTests()
        {
            // Removing the stored consent makes every test start as a first launch.
            var dir = Path.Combine(Application.persistentDataPath, "Privacy");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            core = NewCore(server);
            // Agreement requests go through the core's HTTP client, so they reach this test's
            // server.
            PrivacyViewManager.Instance.SetCommonHttpClient(new AgreementClient("", core.Client.Client.AsHttpClient()));
            PrivacyViewManager.Instance.SetWebClient(core.WebViewClient);
            PrivacyViewManager.Instance.SetRetryTimes(1, null);
        }

        public void Dispose()
        {
            // Several clones of one window can exist at once, and GameObject.Find returns one at a
            // time, so each name is looped until none is left. DestroyImmediate is needed here: a
            // deferred Destroy would leave the object findable and the loop would never end.
            foreach (var window in new[] { "PrivacyPopWindow(Clone)", "PrivacySumWindow(Clone)", "CommonWindow(Clone)" })
                while (GameObject.Find(window) is GameObject go) UnityEngine.Object.DestroyImmediate(go);
            server.Dispose();
        }

        static GameObject WaitFor(string name)
        {
            GameObject found = null;
            // The lambda assigns the match as it polls, so the found object is the one that ended
            // the wait. One more frame then runs before the window is returned, so reads see it
            // after its first update.
            Assert.True(Engine.RunUntil(() => (found = GameObject.Find(name)) != null, 20), name + " not shown");
            Engine.Frame();
            return found;
        }

        /// <summary>
        /// A wrong path throws on the null transform rather than failing the assert; the assert
        /// itself fails when the event system reports that the click did not land.
        /// </summary>
        static void Click(GameObject window, string path) => Assert.True(EventSystem.Click(window.transform.Find(path).gameObject));

        /// <summary>
        /// Only the exact text "True" counts as granted. If the Privacy folder was deleted and
        /// nothing has rewritten it, reading the file throws.
        /// </summary>
        static bool GrantState() => File.ReadAllText(Path.Combine(Application.persistentDataPath, "Privacy/grant_state.txt")) == "True";

        static string Text(GameObject window, string path) => window.transform.Find(path).GetComponent<TMP_Text>().text;

        /// <summary>The consent gate, called on the main thread as the game calls it.</summary>
        static Task<PrivacyResult> Gate()
        {
            Engine.Attach();
            return PrivacyViewManager.Instance.InitWithCommonHttpClient();
        }

        /// <summary>
        /// Accepts the first consent window, for tests that need stored consent before the part
        /// they check.
        /// </summary>
        PrivacyResult Agree()
        {
            var gate = Gate();
            Click(WaitFor("PrivacyPopWindow(Clone)"), "content/agreeButton");
            return Await(gate);
        }

        [Fact]
        public void FirstStartAsksAndAgreeingIsRememberedUntilTheAgreementsChange()
        {
            // AgentHub outlives single tests, so the count is compared to its value before the
            // click rather than to zero.
            int agreed = AgentHub.Instance.Special.PrivacyAgreeCount;
            var gate = Gate();
            var window = WaitFor("PrivacyPopWindow(Clone)");
            Assert.Equal("Privacy", Text(window, "title"));
            Assert.Equal("Agree", Text(window, "content/agreeButton/Text"));
            Assert.False(window.transform.Find("content/cancelButton").gameObject.activeSelf);
            // The consent text must carry exactly two links.
            Assert.Equal(2, window.transform.Find("content/Scroll View/Viewport/Content").GetComponent<HyperLinkTMP>().textInfo.linkCount);

            Click(window, "content/agreeButton");
            Assert.True(Await(gate).isOK);
            Assert.True(GrantState());
            Assert.Equal(agreed + 1, AgentHub.Instance.Special.PrivacyAgreeCount);

            // With consent stored and the agreement unchanged, the gate completes without a
            // window; the frame before the Find gives a window the chance to appear if one was
            // opened.
            var again = Gate();
            Assert.True(Await(again).isOK);
            Engine.Frame();
            Assert.Null(GameObject.Find("PrivacyPopWindow(Clone)"));

            // A new agreement id makes the stored consent stale: the window is shown again and the
            // grant flag is already false before the player answers.
            server.State.Agreement.Id = "2";
            Gate();
            WaitFor("PrivacyPopWindow(Clone)");
            Assert.False(GrantState());
        }

        [Fact]
        public void ExitRefusesAndQuits()
        {
            int quits = 0;
            Action onQuit = () => quits++;
            // Each quit request is counted; the handler is removed in finally so it doesn't count
            // quits from other tests.
            Application.quitting += onQuit;
            try
            {
                var gate = Gate();
                Click(WaitFor("PrivacyPopWindow(Clone)"), "content/refuseButton");
                Assert.False(Await(gate).isOK);
                Assert.Equal(1, quits);
                Assert.False(GrantState());
            }
            finally
            {
                Application.quitting -= onQuit;
            }
        }

        [Fact]
        public void AFailedFetchGoesOnFromStoredConsentElseOffersRetryOrQuit()
        {
            Assert.True(Agree().isOK);
            // With no agreement on the server the fetch fails, and stored consent still lets the
            // gate pass.
            server.State.Agreement = null;
            Assert.True(Await(Gate()).isOK);

            // Without stored consent the same failure opens an error dialog that shows the 503
            // status, and the gate stays pending.
            Directory.Delete(Path.Combine(Application.persistentDataPath, "Privacy"), true);
            var gate = Gate();
            var dialog = WaitFor("CommonWindow(Clone)");
            Assert.Contains("503", Text(dialog, "content"));
            Assert.False(gate.IsCompleted);

            server.State.Agreement = new AgreementSet();
            // After the server has an agreement again, button1 fetches anew and the consent window
            // follows.
            Click(dialog, "button1");
            Click(WaitFor("PrivacyPopWindow(Clone)"), "content/agreeButton");
            Assert.True(Await(gate).isOK);
        }

        [Fact]
        public void AReplyWithoutModalConfigIsRefused()
        {
            // A reply with no ModalConfig counts as a failed fetch: the error dialog opens, no
            // consent window does, and the gate stays pending.
            server.State.Agreement.ModalConfig = null;
            var gate = Gate();
            WaitFor("CommonWindow(Clone)");
            Assert.False(gate.IsCompleted);
            Assert.Null(GameObject.Find("PrivacyPopWindow(Clone)"));
        }

        [Fact]
        public void WithConsentTheWindowOffersCancelAndResetAndResetWithdrawsConsent()
        {
            Agree();
            PrivacyViewManager.Instance.ShowPopWindow();
            var window = WaitFor("PrivacyPopWindow(Clone)");
            // With consent stored, agree is hidden; cancel only deactivates the window, so the
            // same object is checked afterwards.
            Assert.False(window.transform.Find("content/agreeButton").gameObject.activeSelf);
            Click(window, "content/cancelButton");
            Assert.False(window.activeSelf);

            PrivacyViewManager.Instance.ShowPopWindow();
            Click(WaitFor("PrivacyPopWindow(Clone)"), "content/resetButton");
            var warning = WaitFor("CommonWindow(Clone)");
            Assert.Equal("Withdraw consent", Text(warning, "title"));
            int withdrawn = AgentHub.Instance.DisAgreePrivacyCalls.Count;
            // button2 confirms the withdrawal: one DisAgreePrivacy call is recorded and the stored
            // grant becomes false.
            Click(warning, "button2");
            Assert.Equal(withdrawn + 1, AgentHub.Instance.DisAgreePrivacyCalls.Count);
            Assert.False(GrantState());
        }

        [Fact]
        public void TheSummaryListsTheAgreementsAndALinkOpensItsPage()
        {
            Agree();
            var authorized = JArray.Parse(PrivacyViewManager.Instance.GetAuthorizedPrivacyJson());
            Assert.Equal(new[] { "《User Agreement》", "《Privacy Policy》" }, authorized.Select(a => (string)a["name"]));

            PrivacyViewManager.Instance.ShowPrivacyPage();
            var summary = WaitFor("PrivacySumWindow(Clone)");
            // Inactive children are skipped, so only shown rows count; the first row joins both
            // agreement names.
            var rows = summary.transform.Find("bg/Scroll View/Viewport/Content").Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
            Assert.Equal(new[] { "《User Agreement》和《Privacy Policy》", "《Third-party SDKs》" }, rows.Select(r => r.Find("Text").GetComponent<TMP_Text>().text));

            var webview = core.WebViewClient;
            // The second row's page is loaded as HTML into the web view, with a base URL ending in
            // its page path.
            Assert.True(EventSystem.Click(rows[1].gameObject));
            Assert.True(Engine.RunUntil(() => webview.Html != null && webview.Html.Contains("Third-party"), 20));
            Assert.EndsWith("/Agreement/Pages/sdks", webview.HtmlBaseUrl);

            PrivacyViewManager.Instance.ShowPopWindow();
            var content = WaitFor("PrivacyPopWindow(Clone)").transform.Find("content/Scroll View/Viewport/Content");
            var link = content.GetComponent<HyperLinkTMP>().textInfo.linkInfo[1];
            // The test engine maps the pointer's x to a character index, so firstCharacterIndex +
            // 0.5 lands inside the second link.
            Assert.True(EventSystem.Click(content.gameObject, new Vector2(link.linkTextfirstCharacterIndex + 0.5f, 0)));
            Assert.True(Engine.RunUntil(() => webview.Html.Contains("Privacy Policy"), 20));
        }

        [Fact]
        public void ThePreprocessorTurnsAnchorsAndCrlinksIntoLinksThatResolveBackToTheirTargets()
        {
            var text = new GameObject("text").AddComponent<HyperLinkTMP>();
            string clicked = null;
            text.AddHyperLinkClickListener(info => clicked = info.linkUrl + "|" + info.linkText);
            text.text = "See <a href=\"https://a.example/x\">A</a> or <crlink=\"https://b.example/y\">Bee</crlink>.";

            // Both tag forms are stripped from the parsed text. In "See A or Bee." the index of A
            // is 4 and the B of Bee is 9, so x = 9.5 hits the second link, x = 4.2 the first, and
            // x = 1 falls on plain text and fires no listener.
            Assert.Equal("See A or Bee.", text.textInfo.parsedText);
            text.OnPointerClick(new PointerEventData { position = new Vector2(9.5f, 0) });
            Assert.Equal("https://b.example/y|Bee", clicked);
            text.OnPointerClick(new PointerEventData { position = new Vector2(4.2f, 0) });
            Assert.Equal("https://a.example/x|A", clicked);
            clicked = null;
            text.OnPointerClick(new PointerEventData { position = new Vector2(1f, 0) });
            Assert.Null(clicked);
            UnityEngine.Object.Destroy(text.gameObject);
        }
    }
}
