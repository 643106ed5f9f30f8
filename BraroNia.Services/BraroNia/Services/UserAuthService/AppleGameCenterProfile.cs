namespace BraroNia.Services.UserAuthService {
    #pragma warning disable 108 // Disable warning that a derived class hides a member that was defined in the base class

    /// <summary>
    /// The Game Center identity bound to a user (UserProfile.AppleGameCenter, "appleGameCenter").
    /// </summary>
    [UnityEngine.Scripting.PreserveAttribute]
    public partial class AppleGameCenterProfile 
    {
    }
}
