/*
 * Creates one persistent canvas for the SDK's own UI and shows dialogs on it, each made from a
 * window prefab in Resources with a title, content and up to two buttons. Both public dialog
 * methods route to ShowWindow; the one-button form passes null for the second button, which hides
 * it. A window stays until one of its buttons is clicked.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BraroNia.Common.UI
{
    /// <summary>
    /// The SDK's own canvas and its dialogs.
    /// </summary>
    public static class CommonUIUtils
    {
        private const string WINDOW_PATH = "Prefabs/CommonWindow";
        private static Canvas sdkCanvas;

        /// <summary>Made on first use, above the game's canvases, and kept across scenes.</summary>
        public static Canvas GetSDKCanvas()
        {
            // Unity's overloaded == also treats a destroyed canvas as null, so a destroyed canvas
            // is rebuilt here.
            if (sdkCanvas == null)
            {
                var go = new GameObject { name = "SDKCanvas" };
                sdkCanvas = go.AddComponent<Canvas>();
                // 32767 puts this canvas above canvases with lower sorting orders.
                sdkCanvas.sortingOrder = Int16.MaxValue;
                Object.DontDestroyOnLoad(go);
            }
            return sdkCanvas;
        }

        public static void ShowWindowOneButton(string title, string content, string button, Action onClick)
        {
            ShowWindow(title, content, button, onClick, null, null);
        }

        /// <summary>The first callback goes with the first button.</summary>
        public static void ShowWindowTwoButton(string title, string content, string button1, string button2, Action onButton1, Action onButton2)
        {
            ShowWindow(title, content, button1, onButton1, button2, onButton2);
        }

        private static void ShowWindow(string title, string content, string button1, Action onButton1, string button2, Action onButton2)
        {
            // Each call makes a new window, so two calls stack two windows.
            var window = Object.Instantiate(Resources.Load<GameObject>(WINDOW_PATH), GetSDKCanvas().transform);
            // The prefab must have children "title", "content", "button1" and "button2", and each
            // button needs a "Text" child.
            window.transform.Find("title").GetComponent<TMP_Text>().text = title;
            window.transform.Find("content").GetComponent<TMP_Text>().text = content;
            SetButton(window, "button1", button1, onButton1);
            SetButton(window, "button2", button2, onButton2);
        }

        /// <summary>A button without a text stays hidden. A click closes the window, then runs the callback.</summary>
        private static void SetButton(GameObject window, string path, string text, Action onClick)
        {
            var button = window.transform.Find(path).GetComponent<Button>();
            // Only null hides the button; an empty string still shows it.
            button.gameObject.SetActive(text != null);
            button.transform.Find("Text").GetComponent<TMP_Text>().text = text;
            button.onClick.AddListener(() =>
            {
                // Destroy takes effect at the end of the frame, so the callback below still runs
                // and may open another window.
                Object.Destroy(window);
                onClick?.Invoke();
            });
        }
    }
}
