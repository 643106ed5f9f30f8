/*
 * Resolves a host name to IPv4 address strings through a native function linked into the app,
 * running that call on a thread-pool task, splitting its result on semicolons and keeping only
 * entries that are neither null nor empty.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Alibaba.pdns.IOS
{
    public class IOSAlipdnsHelper
    {
        [DllImport ("__Internal")]
        private static extern string _getIpv4DataWithDomain(string domain);

        public static async Task<List<string>> getIPsV4ByHost(string hostName)
        {
            var ret = new List<string>();

            await Task.Run(() =>
            {
                string[] ipsStr = _getIpv4DataWithDomain (hostName).Split (';');

                for (int i = 0; i < ipsStr.Length; i++) {
                    if(ipsStr[i]!=null && !ipsStr[i].Equals(""))
                        ret.Add (ipsStr [i]);
                }
            });
            return ret;
        }
    }
}
