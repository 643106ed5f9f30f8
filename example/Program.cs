// The start: plays Unity's part and no more. It attaches the engine's main thread, loads the game config from the
// output's Resources, bootstraps BraroNiaService, runs the privacy gate, adds every integration, shows the account
// window with the login panel, shows the account button once a player is signed in (as a game's screen does), and
// pumps frames until the application asks to quit or the input ends, with the engine's log on the console.
// The backend stand-in runs as its own process (README). As a player's pointer and keyboard, each input line is
//   click <node path>            e.g. click PrivacyPopWindow(Clone)/content/agreeButton (the rest of the line)
//   type <node path> <text>      sets the text of the input field there
// where a path starts with an active object's name and goes on through its children.
using System;
using System.Threading;
using System.Threading.Tasks;
using BraroNia.Privacy;
using BraroNia.Services.Accounts.Sdk;
using Generated.LanreVio;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BraroNia.Example
{
    public static class Program
    {
        public static int Main()
        {
            Engine.Attach();
            var start = Start();
            var input = Task.Run(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    var command = line;
                    Engine.MainThreadContext.Post(_ => Handle(command), null);
                }
            });
            while (!Application.QuitRequested && !input.IsCompleted && !start.IsFaulted)
            {
                Engine.Frame();
                Thread.Sleep(16);
            }
            if (start.IsFaulted) Debug.LogException(start.Exception.GetBaseException());
            return start.IsFaulted ? 1 : 0;
        }

        static async Task Start()
        {
            var sdk = await BraroNiaService.Bootstrap("GameConfig", SystemLanguage.English);
            sdk.AddAgreementIntegration();
            var privacy = await PrivacyViewManager.Instance.InitWithCommonHttpClient();
            Debug.Log("Privacy gate: " + (privacy.isOK ? "agreed" : "refused"));
            if (!privacy.isOK) return;
            // Accounts first: Payment takes the account state from it.
            sdk.AddAccountsIntegration()
                .AddRealNameIntegration()
                .AddPaymentIntegration()
                .AddMailIntegration()
                .AddCloudSaveIntegration()
                .ArenaIntegration();
            // As a game does once it has a player: the corner account button, which leads to the info panel's screens.
            SdkEvents.LoginResultAction += result => { if (result.IsOk()) sdk.Accounts.ShowAccountInformationBtn(); };
            // As a game does at its start: the saved session, else the account window's login panel.
            sdk.Accounts.Login().Subscribe(result => Debug.Log("Login: " + (result.IsOk() ? "signed in" : "not signed in")));
        }

        static void Handle(string line)
        {
            var parts = line.Trim().Split(' ', line.TrimStart().StartsWith("click ") ? 2 : 3);
            var node = parts.Length > 1 ? Find(parts[1]) : null;
            if (node == null)
                Debug.LogError("No active node at: " + line);
            else if (parts[0] == "click")
            {
                if (!EventSystem.Click(node)) Debug.LogError("The pointer cannot reach: " + line);
            }
            else if (parts[0] == "type" && node.GetComponent<TMP_InputField>() is TMP_InputField field)
                field.text = parts.Length > 2 ? parts[2] : "";
            else
                Debug.LogError("Unknown command: " + line);
        }

        static GameObject Find(string path)
        {
            var slash = path.IndexOf('/');
            var root = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
            return slash < 0 || root == null ? root : root.transform.Find(path.Substring(slash + 1))?.gameObject;
        }
    }
}
