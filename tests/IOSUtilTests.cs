using System;
using System.Runtime.InteropServices;

namespace Program.Tests
{
    /// <summary>IOSUtil through its native entry points, which answer from the machine's locale (LC_ALL, else LANG).</summary>
    public class IOSUtilTests
    {
        [DllImport("libc", EntryPoint = "setenv")]
        internal static extern int SetEnv(string name, string value, int overwrite);

        [DllImport("libc", EntryPoint = "unsetenv")]
        internal static extern int UnsetEnv(string name);

        [Fact]
        public void CountryAndLocaleDecideChinaMainland()
        {
            var saved = Environment.GetEnvironmentVariable("LC_ALL");
            try
            {
                SetEnv("LC_ALL", "zh_CN.UTF-8", 1);
                Assert.Equal("CN", IOSUtil.GetContryCode());
                Assert.Equal("zh_CN", IOSUtil.GetLocaleIdentifier());
                Assert.True(IOSUtil.IsChinaMainland());

                SetEnv("LC_ALL", "ja_JP.UTF-8", 1);
                Assert.False(IOSUtil.IsChinaMainland());
            }
            finally
            {
                if (saved == null) UnsetEnv("LC_ALL");
                else SetEnv("LC_ALL", saved, 1);
            }
        }
    }
}
