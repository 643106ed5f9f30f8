// Stand-in for the BraroNia.Webview settings: the view's defaults, what one showing overrides, and the
// orientations.
namespace BraroNia.Webview
{
    public class WebviewSetting
    {
        public bool OpenPdns { get; set; }
        public bool IsShowToolBar { get; set; }
        public bool IsFullScreen { get; set; }
        public bool IsShowSpinnerWhileLoading { get; set; }
        public string UserAgent { get; set; }
    }

    /// <summary>Per showing; null keeps the view's default.</summary>
    public class OverrideWebviewSetting
    {
        public bool? OpenPdns { get; set; }
        public bool? IsShowToolBar { get; set; }
        public bool? IsFade { get; set; }
        public WebviewOrientation WebviewOrientation { get; set; }
    }

    /// <summary>The orientation of one showing; None asks for none of its own.</summary>
    public enum WebviewOrientation
    {
        None = 0,
        LANDSCAPE = 1,
        PORTRAIT = 2,
    }

    public enum GameOrientation
    {
        LandscapeAuto = 0,
        PortraitAuto = 1,
    }
}
