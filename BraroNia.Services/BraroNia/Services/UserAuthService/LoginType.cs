namespace BraroNia.Services.UserAuthService {

    /// <summary>
    /// The kind of a password account. Sent as its number (DoubleCheckOption.VerificationBy,
    /// PasswordLogin.LoginType); the zero member is sent when unset.
    /// </summary>
    [UnityEngine.Scripting.PreserveAttribute]
    public enum LoginType
    {
        Tourist = 0,
        Phone = 1,
        Email = 2
    }
}
