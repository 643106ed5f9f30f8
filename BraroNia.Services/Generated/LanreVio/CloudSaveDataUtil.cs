/*
 * Keeps one process-wide, swappable cloud save data handler, a base class whose virtual methods
 * only log an error and return null, empty or false defaults until a subclass is registered
 * through SetDataConfig. Callers get the active handler from Config, which falls back to a new
 * base instance when none is set. Calls made before registration therefore get only these
 * defaults.
 */
using BraroNia.Services.Core.Libs;
using Generated.LanreVio;
using Newtonsoft.Json;

namespace Generated.LanreVio
{
    public class CloudSaveDataUtil
    {
        /// <summary>
        /// The active handler shared by all callers of Config; it stays null until SetDataConfig
        /// runs or Config first creates the fallback.
        /// </summary>
        private static CloudSaveDataUtil _baseCloudSaveDataUtil;
        /// <summary>
        /// Set only by SetDataConfig, so the fallback made in Config does not count as a
        /// registration.
        /// </summary>
        private static bool isInit;
        /// <summary>
        /// Error text for unoverridden methods, where {0} receives a method name.
        /// </summary>
        private const string ErrMsg = @"没有覆写CloudSaveDataUtil并复写{0}方法，请先覆写";

        public virtual ICloudSaveData CreateNew()
        {
            LogHelper.Instance.LogError(string.Format(ErrMsg, nameof(CreateNew)));
            return null;
        }

        public virtual ICloudSaveData CloneFromCurrentGameData()
        {
            LogHelper.Instance.LogError(string.Format(ErrMsg, "CreateFromGameData"));
            return null;
        }


        public virtual ICloudSaveData FromJson(string data)
        {
            LogHelper.Instance.LogError(string.Format(ErrMsg, nameof(FromJson)));
            return null;
        }

        /// <summary>
        /// The base result is a failure flag with an empty string.
        /// </summary>
        public virtual (bool, string) CoverCloudSaveData(ICloudSaveData data)
        {
            LogHelper.Instance.LogError(string.Format(ErrMsg, nameof(CoverCloudSaveData)));
            return (false, "");
        }

        public virtual void CheckForbid(ICloudSaveData data)
        {
            LogHelper.Instance.LogError(string.Format(ErrMsg, nameof(CheckForbid)));
        }


        public virtual string ToJson(ICloudSaveData data)
        {
            LogHelper.Instance.LogError(string.Format(ErrMsg, nameof(ToJson)));
            return string.Empty;
        }
        
        public virtual string CreateExtra(ICloudSaveData data)
        {
            LogHelper.Instance.LogError(string.Format(ErrMsg, nameof(ToJson)));
            return string.Empty;
        }
        
        public virtual ICloudSaveDataExtra GetExtraData(ICloudSaveData data)
        {
            LogHelper.Instance.LogError(string.Format(ErrMsg, nameof(GetExtraData)));
            return null;
        }
        
        
        public static CloudSaveDataUtil Config
        {
            get
            {
                // Because isInit is left false here, a later SetDataConfig still replaces this
                // fallback without needing force.
                if (_baseCloudSaveDataUtil == null)
                {
                    LogHelper.Instance.LogError("访问CloudSaveDataUtil的时候没有设置ICloudSaveDataUtil，请设置ICloudSaveDataUtil");
                    _baseCloudSaveDataUtil = new CloudSaveDataUtil();
                }

                return _baseCloudSaveDataUtil;
            }
        }

        public static void SetDataConfig(CloudSaveDataUtil t, bool force = false)
        {
            // The first call wins: a second call with force false logs a warning and keeps the old
            // handler. Passing null stores null, so the next Config read builds a fallback again.
            if (!isInit || force)
            {
                _baseCloudSaveDataUtil = t;
                isInit = true;
            }
            else
                LogHelper.Instance.LogWarning("请勿重复设置ICloudSaveDataUtil，如果需要重置配置，请将force参数改为true强制设置");
        }
    }
}
