/*
 * Checks IOSUtil's locale and network answers against this machine. The locale test sets LC_ALL
 * through libc's setenv, which changes the C environment that native code reads. It restores the
 * previous value in finally. The broadcast test computes the expected addresses independently from
 * .NET's interface list and compares the two sets.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Program.Tests
{
    /// <summary>IOSUtil through its native entry points, which answer from the machine's locale (LC_ALL, else LANG) and network.</summary>
    public class IOSUtilTests
    {
        /// <summary>
        /// Internal so other test classes can force the region too, as the service test does for
        /// the cloud save channel.
        /// </summary>
        [DllImport("libc", EntryPoint = "setenv")]
        internal static extern int SetEnv(string name, string value, int overwrite);

        [DllImport("libc", EntryPoint = "unsetenv")]
        internal static extern int UnsetEnv(string name);

        [Fact]
        public void CountryAndLocaleDecideChinaMainland()
        {
            // The old value is saved so the finally block can restore or unset it.
            var saved = Environment.GetEnvironmentVariable("LC_ALL");
            try
            {
                SetEnv("LC_ALL", "zh_CN.UTF-8", 1);
                Assert.Equal("CN", IOSUtil.GetContryCode());
                Assert.Equal("zh_CN", IOSUtil.GetLocaleIdentifier());
                Assert.True(IOSUtil.IsChinaMainland());

                SetEnv("LC_ALL", "ja_JP.UTF-8", 1);
                Assert.False(IOSUtil.IsChinaMainland());

                // A locale with no country part gives a null country code and is not mainland.
                SetEnv("LC_ALL", "ja", 1);
                Assert.Null(IOSUtil.GetContryCode());
                Assert.False(IOSUtil.IsChinaMainland());
            }
            finally
            {
                if (saved == null) UnsetEnv("LC_ALL");
                else SetEnv("LC_ALL", saved, 1);
            }
        }

        [Fact]
        public void BroadcastAddressesAreThoseOfThisMachinesInterfaces()
        {
            // Loopback, tunnel and PPP interfaces are skipped, and only IPv4 unicast addresses are
            // kept.
            var expected = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel
                            && n.NetworkInterfaceType != NetworkInterfaceType.Ppp)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => new IPAddress(a.Address.GetAddressBytes().Zip(a.IPv4Mask.GetAddressBytes(), (b, m) => (byte)(b | ~m)).ToArray()).ToString());
            // Both sides are sorted because the check is about the set of addresses, not their
            // order.
            Assert.Equal(expected.OrderBy(a => a), IOSUtil.GetBroadcastAddress().OrderBy(a => a));
        }
    }
}
