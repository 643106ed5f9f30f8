// Stand-in for BraroNia.Webview.WebViewClient, the native in-game web view. Nothing is drawn or fetched:
// it keeps what it is asked to show (address or HTML, visible or not) for a run or a test to
// read, and the page's side (a finished load, a JS message) is played by calling SimulatePageLoadFinish
// and SimulateJSMessage, as the native view would raise those events.
using System.Collections.Generic;
using UnityEngine;

namespace BraroNia.Webview
{
    public class WebViewClient
    {
        public delegate void JSMessageReceivedHandler(WebViewClient client, JSMessage message);

        public delegate void PageLoadFinishHandler(WebViewClient client, int statusCode, string url);

        /// <summary>Asked before the view closes; any false keeps it open.</summary>
        public delegate bool WebviewShouldCloseHandler(WebViewClient client);

        /// <summary>A message that the page posts to the game.</summary>
        public class JSMessage
        {
            public string Path { get; set; }
            public Dictionary<string, string> Args { get; set; } = new Dictionary<string, string>();
        }

        public WebViewClient(WebviewSetting setting)
        {
        }

        public event JSMessageReceivedHandler OnJSMessageReceived;
        public event PageLoadFinishHandler OnPageLoadFinish;
        public event WebviewShouldCloseHandler OnWebviewShouldClose;

        /// <summary>The address last loaded; null while HTML is loaded instead.</summary>
        public string Url { get; private set; }

        /// <summary>The HTML last loaded and its base address; null while an address is loaded instead.</summary>
        public string Html { get; private set; }
        public string HtmlBaseUrl { get; private set; }

        public bool IsVisible { get; private set; }
        public string LastInjectedToken { get; private set; }

        public static bool IsLandscape(ScreenOrientation orientation)
        {
            return orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight;
        }

        /// <summary>capacity is the longer screen edge, size the shorter.</summary>
        public static void SetGameOrientationAndSize(GameOrientation orientation, int capacity, int size)
        {
        }

        public void LoadHTMLString(string html, string baseUrl, bool skipEncoding)
        {
            Url = null;
            Html = html;
            HtmlBaseUrl = baseUrl;
        }

        /// <summary>Shows what is loaded.</summary>
        public void Show(OverrideWebviewSetting setting)
        {
            IsVisible = true;
        }

        public void ShowOrCreateWebview(string url, OverrideWebviewSetting setting)
        {
            Html = null;
            HtmlBaseUrl = null;
            Url = url;
            Show(setting);
        }

        /// <summary>Hands the page the player's session token.</summary>
        public void InjectLoginToken(string token)
        {
            LastInjectedToken = token;
        }

        /// <summary>
        /// Closes the view as its close button or the page's own "close" would: OnWebviewShouldClose
        /// handlers are asked first, and any false keeps it open. A closed view ignores it.
        /// </summary>
        public void Close()
        {
            if (!IsVisible)
            {
                return;
            }

            var close = true;
            if (OnWebviewShouldClose != null)
            {
                foreach (WebviewShouldCloseHandler handler in OnWebviewShouldClose.GetInvocationList())
                {
                    close &= handler(this);
                }
            }

            if (close)
            {
                IsVisible = false;
            }
        }

        /// <summary>The page finished loading (the native view reports it).</summary>
        public void SimulatePageLoadFinish(int statusCode = 200)
        {
            OnPageLoadFinish?.Invoke(this, statusCode, Url ?? HtmlBaseUrl);
        }

        /// <summary>The page posted a message (the native view reports it).</summary>
        public void SimulateJSMessage(string path, Dictionary<string, string> args = null)
        {
            var message = new JSMessage
            {
                Path = path,
                Args = args ?? new Dictionary<string, string>(),
            };
            OnJSMessageReceived?.Invoke(this, message);
        }
    }
}
