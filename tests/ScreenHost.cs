using System;
using System.Linq;
using UniRx;
using BraroNia.Backend;
using BraroNia.Services.Accounts;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using TMPro;
using UnityEngine;

using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>
    /// The account window as a player meets it: the account SDK bootstrapped as AddAccountsIntegration does, on the
    /// backend stand-in; nodes found under the window by path, clicked through the engine's event system, typed into,
    /// and frames pumped between. Each test gets a new window: Dispose takes the accounts canvas down.
    /// </summary>
    public abstract class ScreenTests : IDisposable
    {
        protected const string Phone = "13800138000", Email = "player@mail.example.com", Password = "abcd1234";
        protected readonly BackendServer server = BackendServer.Start();
        protected AccountSdk Sdk;

        /// <summary>A first start on a new device: nothing saved, the game's corner-button setting at its default, and no
        /// click throttle or send cooldown left in memory by an earlier test.</summary>
        protected AccountSdk Boot()
        {
            FreshStart();
            Sdk = AccountSdk.Bootstrap(new AccountSdkConfig { Core = NewCore(server), Config = Config });
            ClearThrottles();
            return Sdk;
        }

        protected static void FreshStart()
        {
            Engine.Attach();
            PlayerPrefs.DeleteAll();
            AccountSdkUIFacade.SetAutoShowRightBottom(true);
            ((System.Collections.IDictionary)typeof(FrequentCheckUtil)
                .GetField("UnFreezeTimeDic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        }

        public virtual void Dispose()
        {
            while (GameObject.Find("AccountsCanvas") is GameObject canvas) UnityEngine.Object.DestroyImmediate(canvas);
            server.Dispose();
        }

        protected static Transform Canvas => GameObject.Find("AccountsCanvas").transform;
        protected static Transform Window => Canvas.Find("LoginWindow(Clone)");

        /// <summary>A node of the window by its path, e.g. "AccountLoginView/LoginBtn".</summary>
        protected static GameObject Node(string path) =>
            Window.Find(path)?.gameObject ?? throw new Xunit.Sdk.XunitException("no node " + path);

        protected static bool Shown(string path) => Window.Find(path) is Transform t && t.gameObject.activeInHierarchy;

        protected static void Click(string path)
        {
            Assert.True(UnityEngine.EventSystems.EventSystem.Click(Node(path)), path + " cannot be clicked");
            Engine.Frame();
        }

        protected static void Type(string path, string text)
        {
            Assert.True(Shown(path), path + " is hidden");
            Node(path).GetComponent<TMP_InputField>().text = text;
        }

        protected static string Text(string path) => Node(path).GetComponent<TMP_Text>().text;

        /// <summary>Pumps frames until the condition holds (bounded).</summary>
        protected static void Until(Func<bool> condition, string what) => Assert.True(Engine.RunUntil(condition, 20), what);

        /// <summary>The toasts on the accounts canvas, newest last.</summary>
        /// <summary>Whether a toast on the canvas reads so (earlier toasts may still be up).</summary>
        protected static bool Toasted(string text) => Canvas.GetComponentsInChildren<UITempMsg>().Any(m => m.text.text == text);

        /// <summary>Waits for a dialog on the canvas and clicks a button of the newest one.</summary>
        protected static void Confirm(string button = "AgreeBtn")
        {
            Until(() => Canvas.GetComponentsInChildren<UIWindowDialog>().Any(), "a dialog");
            var dialog = Canvas.GetComponentsInChildren<UIWindowDialog>().Last();
            Assert.True(UnityEngine.EventSystems.EventSystem.Click(dialog.transform.Find("DialogContent/Btns/" + button).gameObject), button + " cannot be clicked");
            Engine.Frame();
        }

        protected static string LastToast()
        {
            string text = null;
            foreach (var msg in Canvas.GetComponentsInChildren<UITempMsg>())
                text = msg.text.text;
            return text;
        }
    }

    public class AccountWindowTests : ScreenTests
    {
        [Fact]
        public void TheWindowOpensOnItsDefaultPanel()
        {
            var login = Boot().Login().Subscribe();
            Engine.Frame();
            Assert.True(Window.gameObject.activeInHierarchy, "window");
            Assert.True(Shown("EmailLoginRegisteView") || Shown("AccountLoginView"), "a login panel");
        }
    }
}
