// Stands in for the Alibaba public-DNS Android plug-in (native SDK); the device's DNS service is not here, so it answers no addresses.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Alibaba.pdns.Android
{
    public class AndroidAlipdnsHelper
    {
        public static Task<List<string>> getIPsV4ByHost(string hostName)
        {
            return Task.FromResult<List<string>>(null);
        }
    }
}
