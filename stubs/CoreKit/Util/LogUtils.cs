// Stand-in for CoreKit.Util.LogUtils: CoreKit's tagged log lines, written to the engine's log.
using UnityEngine;

namespace CoreKit.Util
{
    public static class LogUtils
    {
        public static void ShowLog(string tag, string msg)
        {
            Debug.Log($"[{tag}] {msg}");
        }

        public static void ShowLog(string msg)
        {
            Debug.Log(msg);
        }
    }
}
