// Stand-in for CoreKit's game config model (CoreKit.Config.GameConfig and the distro settings under it),
// read from the game's GameConfig.json with Newtonsoft (names match case-insensitively).
using System;
using System.Collections.Generic;

namespace CoreKit.Config
{
    public class GameConfig
    {
        public string Id { get; set; }

        /// <summary>Empty means the application's own version.</summary>
        public string Version { get; set; }

        public DistroConfig Distro { get; set; } = new DistroConfig();

        /// <summary>
        /// A new list on every call (callers add to it): the keys of the grant types whose Type is a
        /// UniversalSdkType name, in config order. A grant with another Type ("Password") has no key.
        /// </summary>
        public List<UniversalSdkType> GetAllGrantTypeKey()
        {
            var keys = new List<UniversalSdkType>();
            if (Distro?.GrantTypes == null)
            {
                return keys;
            }

            foreach (var grantType in Distro.GrantTypes)
            {
                var type = grantType?.Type;
                if (type != null && Enum.IsDefined(typeof(UniversalSdkType), type))
                {
                    keys.Add((UniversalSdkType)Enum.Parse(typeof(UniversalSdkType), type));
                }
            }

            return keys;
        }

        /// <summary>The first grant type key, or Unknown when there is none.</summary>
        public UniversalSdkType GetDefaultGrantTypeKey()
        {
            var keys = GetAllGrantTypeKey();
            return keys.Count > 0 ? keys[0] : UniversalSdkType.Unknown;
        }

        /// <summary>The first pay type of the distro, or Unknown when there is none.</summary>
        public UniversalSdkType GetDefaultPayTypeKey()
        {
            var payTypes = Distro?.PayTypes;
            return payTypes != null && payTypes.Count > 0 ? payTypes[0] : UniversalSdkType.Unknown;
        }
    }

    public class DistroConfig
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DeliveryPlatform { get; set; }
        public List<IGrantType> GrantTypes { get; set; } = new List<IGrantType>();
        public List<UniversalSdkType> PayTypes { get; set; } = new List<UniversalSdkType>();
        public ProfilesConfig Profiles { get; set; } = new ProfilesConfig();
        public AdditionalRules AdditionalRules { get; set; } = new AdditionalRules();
        public BuildConfig BuildConfig { get; set; } = new BuildConfig();
        public PrivacyPolicyKind ShowPrivacyPolicy { get; set; }

        /// <summary>Sub-distros by channel id (the agent hub's callGetChannelId).</summary>
        public Dictionary<string, SubDistroInfo> SubDistroInfos { get; set; } = new Dictionary<string, SubDistroInfo>();

        /// <summary>A blend distro is one that has sub-distros.</summary>
        public bool IsBlendDistro()
        {
            return SubDistroInfos != null && SubDistroInfos.Count > 0;
        }
    }

    public class SubDistroInfo
    {
        public string Id { get; set; }
    }

    public class BuildConfig
    {
        public Dictionary<string, string> appParams { get; set; } = new Dictionary<string, string>();
        public bool usePDns { get; set; }
    }

    public class AdditionalRules
    {
        public bool UseComplexPasswordCheck { get; set; }

        /// <summary>Turns the privacy agreement (PrivacyViewManager) on.</summary>
        public bool ShowPrivacyPolicy { get; set; }

        /// <summary>Unset shows the cloud-save info button; only false hides it.</summary>
        public bool? ShowCloudInfoButton { get; set; }
    }

    public class ProfilesConfig
    {
        public ProfileField Email { get; set; } = new ProfileField();
        public ProfileField Phone { get; set; } = new ProfileField();
        public ProfileField Password { get; set; } = new ProfileField();
        public ProfileField Google { get; set; } = new ProfileField();
        public ProfileField Apple { get; set; } = new ProfileField();
        public ProfileField LogOut { get; set; } = new ProfileField();

        /// <summary>Null when the config does not name it.</summary>
        public ProfileField VNLogo { get; set; }
    }

    public class ProfileField
    {
        public EditableKind Editable { get; set; }
        public bool Required => Editable == EditableKind.Required;
        /// <summary>Whether a channel (third-party) sign-in lets the player change this field.</summary>
        public bool ChannelAllowed { get; set; }
    }

    public enum EditableKind
    {
        Editable = 0,
        Enabled = 1,
        NotEditable = 2,
        Disabled = 3,
        Denied = 4,
        Required = 5,
    }

    public enum PrivacyPolicyKind
    {
        None = 0,
        Default = 1,
    }
}
