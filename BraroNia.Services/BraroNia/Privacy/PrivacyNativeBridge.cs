/*
 * Provides a native locale lookup and a cached handle to the Android activity. GetLocaleIdentifier
 * calls the native function and keeps only the part after the last underscore. The activity handle
 * is fetched on first use and released in OnDestroy.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace BraroNia.Privacy
{
    internal class PrivacyNativeBridge : MonoBehaviour
    {
        /// <summary>
        /// "__Internal" resolves this function from native code linked into the player binary
        /// itself, not from a separate library.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "CallGetLocaleIdentifier")]
        public static extern string CallGetLocaleIdentifier();

        private AndroidJavaObject _unityActivity;
        public static PrivacyNativeBridge Instance;

        public AndroidJavaObject unityActivity
        {
            get
            {
                // The activity is fetched once and cached. The UnityPlayer class wrapper is
                // disposed at once, but the activity reference is kept.
                if (_unityActivity == null)
                {
                    using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        _unityActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    }
                }
                return _unityActivity;
            }
        }

        private void Awake()
        {
            Instance = this;
        }
        
        public string GetLocaleIdentifier()
        {
            string localeIdentifier = CallGetLocaleIdentifier();
            Debug.Log("原生获取的地区语言：" + localeIdentifier);
           
            // Keeps the text after the last underscore: "en_US" gives startIndex 2 and
            // Substring(3, 2), which is "US". With no underscore, startIndex is -1 and the whole
            // string comes back.
            int startIndex = localeIdentifier.LastIndexOf('_'); 
            return localeIdentifier.Substring(startIndex + 1, localeIdentifier.Length -1  - startIndex);
        }

        public string GetPrivacyJson()
        {
            return string.Empty;
        }
        
        
        
        public void ShowAndroidPrivacyWindow()
        {
        }
        
        
        protected virtual void  OnDestroy()
        {
            if (_unityActivity != null)
            {
                _unityActivity.Dispose();
                // Nulled so the getter fetches a fresh reference rather than returning a disposed
                // one.
                _unityActivity = null;
            }
        }
        
    }
}
