// Stands in for the Alibaba public-DNS Huawei plug-in (native SDK); the device's DNS service is not here, so it answers no addresses.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Alibaba.pdns.Huawei
{
    public class HuaweiAlipdnsHelper
    {
        public static Task<List<string>> getIPsV4ByHost(string hostName)
        {
            return Task.FromResult<List<string>>(null);
        }
    }

    public class HuaweiUtil
    {
        /// <summary>
        /// The native brand check; this machine is not a Huawei device.
        /// </summary>
        public static bool IsHuaweiBrand()
        {
            return false;
        }
    }
}
