/*
 * Holds the privacy setup values as a ScriptableObject asset; GetConfig loads it from Resources
 * under "PrivacyConfig" and returns null when no such asset exists.
 */
using UnityEngine;

namespace BraroNia.Privacy
{
    [CreateAssetMenu(fileName = "PrivacyConfig", menuName = "Sdk/PrivacyConfig", order = -100000)]
    public class PrivacyConfig : ScriptableObject
    {
        private const string CONFIG_PATH = "PrivacyConfig";
        //隐私配置id
        public string PrivacyDistroId;
        //隐私接入域名
        public string PrivacyGateWay;
        //隐私配置 - GameId
        public string GameId;
        public static PrivacyConfig GetConfig()
        {
            return Resources.Load<PrivacyConfig>(CONFIG_PATH);
        }
    }
}
