// Stand-in for CoreKit's grant type models (CoreKit.Config.IGrantType and its kinds): how a distro lets
// players sign in. The game's ConfigManager picks the kind from the JSON "type".
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CoreKit.Config
{
    public interface IGrantType
    {
        string Type { get; }
    }

    /// <summary>E-mail/phone and password accounts of the game's own account system.</summary>
    public class PasswordAuthGrantType : IGrantType
    {
        public const string TypeName = "Password";

        [JsonProperty("type")]
        public string Type => TypeName;

        public PasswordAuthAccountType AllowLogin { get; set; }
        public AllowRegisterConfig AllowRegister { get; set; } = new AllowRegisterConfig();

        /// <summary>The sign-in view cannot be closed without signing in.</summary>
        public bool ForceLogin { get; set; }

        public bool EnableOneKeyLogin { get; set; }
    }

    public class AllowRegisterConfig
    {
        public PasswordAuthAccountType AccountType { get; set; }
        public bool Disabled { get; set; }
        public string DisabledWarning { get; set; }
    }

    public enum PasswordAuthAccountType
    {
        All = 0,
        Email = 1,
        Phone = 2,
    }

    /// <summary>Any other grant: its Type names a UniversalSdkType (e.g. "Guest", "Google").</summary>
    public class NativeAuthGrantType : IGrantType
    {
        [JsonProperty("type")]
        public string Type { get; set; }
    }

    public static class GrantTypeExtensions
    {
        /// <summary>The first grant of type "Password", or null.</summary>
        public static PasswordAuthGrantType GetPasswordAuth(this List<IGrantType> grantTypes)
        {
            return grantTypes?.Find(grantType => grantType.Type == PasswordAuthGrantType.TypeName) as PasswordAuthGrantType;
        }
    }
}
