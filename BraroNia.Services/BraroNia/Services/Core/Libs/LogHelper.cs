using UnityEngine.Scripting;

namespace BraroNia.Services.Core.Libs
{
    /// <summary>
    /// The SDK's log, forwarded to the agent given in Init. Log and LogWarning show only while
    /// IsShowLog is set; errors always show. Nothing shows before Init.
    /// </summary>
    [Preserve]
    public class LogHelper : Singleton<LogHelper>
    {
        private ILogAgent logAgent;

        public static bool IsShowLog { get; set; }

        [Preserve]
        private LogHelper()
        {
        }

        public void Init(ILogAgent agent, bool force = false)
        {
            if (logAgent == null || force)
            {
                logAgent = agent;
            }
        }

        public void Log(string message)
        {
            if (IsShowLog)
            {
                logAgent?.Log(message);
            }
        }

        public void LogWarning(string message)
        {
            if (IsShowLog)
            {
                logAgent?.LogWarning(message);
            }
        }

        public void LogError(object message)
        {
            logAgent?.LogError(message?.ToString());
        }
    }

    /// <summary>
    /// Writes the SDK's log to the engine's log.
    /// </summary>
    public class ConcreteLog : ILogAgent
    {
        public void Log(string message) => UnityEngine.Debug.Log(message);
        public void LogWarning(string message) => UnityEngine.Debug.LogWarning(message);
        public void LogError(string message) => UnityEngine.Debug.LogError(message);
    }
}
