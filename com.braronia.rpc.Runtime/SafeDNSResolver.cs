using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Alibaba.pdns;

/// <summary>
/// Name resolution for the RPC transport. It stays in the global namespace: the privacy view
/// finds it by reflection as "SafeDNSResolver" in assembly com.braronia.rpc.Runtime.
/// </summary>
public static class SafeDNSResolver
{
    /// <summary>
    /// True where the socket handler, and so a custom connect, is available.
    /// </summary>
    public static bool IsOSSupported()
    {
        return SocketsHttpHandler.IsSupported;
    }

    /// <summary>
    /// Asks the device's public-DNS service first; when it answers no usable IPv4 address (or
    /// fails), the system resolver answers.
    /// </summary>
    public static async Task<IPAddress[]> Resolve(string host)
    {
        var addresses = new List<IPAddress>();
        try
        {
            List<string> ips = await AlipdnsHelper.getIPsV4ByHost(host).ConfigureAwait(false);
            if (ips != null)
            {
                foreach (var ip in ips)
                {
                    if (IPAddress.TryParse(ip, out IPAddress address))
                    {
                        addresses.Add(address);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogWarning("pdns lookup of " + host + " failed: " + ex.Message);
        }

        if (addresses.Count > 0)
        {
            return addresses.ToArray();
        }
        return await Dns.GetHostAddressesAsync(host).ConfigureAwait(false);
    }
}
