using System.Collections.Generic;
using System.Threading.Tasks;
using Alibaba.pdns.Android;
using Alibaba.pdns.Huawei;

namespace Alibaba.pdns
{
    public class AlipdnsHelper {
        static bool GetOsVersionIsSupported ()
        {
            return true;
        }
        static System.Lazy<bool> _isOsVersionSupported = new System.Lazy<bool>(GetOsVersionIsSupported);
        public static bool IsSupportedPDNS { get { return _isOsVersionSupported.Value; } }
        public static async Task<List<string>> getIPsV4ByHost (string hostName)
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            if (HuaweiUtil.IsHuaweiBrand ())
            {
                return await HuaweiAlipdnsHelper.getIPsV4ByHost (hostName);
            }
            else
            {
                return await AndroidAlipdnsHelper.getIPsV4ByHost (hostName);
            }
#elif UNITY_IOS && !UNITY_EDITOR
            return await IOS.IOSAlipdnsHelper.getIPsV4ByHost (hostName);
#else
            return null;
#endif
        }
    }
}
