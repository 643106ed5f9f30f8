// Stand-in for CoreKit.Config.SdkConfigManager and GameConfigParse: the game config that the host (or the
// core) hands over, as a plain settable static, and what is read from it.
namespace CoreKit.Config
{
    public static class SdkConfigManager
    {
        public static GameConfig gameConfig { get; set; }
    }

    public static class GameConfigParse
    {
        /// <summary>The distro id of SdkConfigManager.gameConfig; empty when there is no config.</summary>
        public static string GetDistroId()
        {
            return SdkConfigManager.gameConfig?.Distro?.Id ?? string.Empty;
        }
    }
}
