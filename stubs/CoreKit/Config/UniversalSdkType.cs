// Stand-in for CoreKit.Config.UniversalSdkType: the kinds of account and agent. A member's name is its
// value on the wire (StringEnumConverter) and in a grant's Type, so every member has its own number.
namespace CoreKit.Config
{
    public enum UniversalSdkType
    {
        /// <summary>Unset.</summary>
        Unknown = 0,
        Empty = 1,
        Guest = 2,
        BraroNia = 3,
        BraroNiaMail = 4,
        BraroNiaPhone = 5,
        UsernamePassword = 6,
        Email = 7,
        AccountEmail = 8,
        Phone = 9,
        PhoneNumber = 10,
        OneKey = 11,
        OneKeyChina = 12,
        PNVS = 13,
        Google = 14,
        GoogleSignIn = 15,
        Apple = 16,
        OAuth = 17,
        SignInByApple = 18,
        SignInByApplet = 19,
        SignInByCellnumber = 20,
        SignInByEmail = 21,
        SignInByGooglePlay = 22,
        Refresh = 23,
        DSRefresh = 24,
        Package = 25,
        Official = 26,
        LocalChannel = 27,
        TapdbChannel = 28,
        DevChannel = 29,
        ThirdPartySDK = 30,
        PhoneNativeSDK = 31,
    }
}
