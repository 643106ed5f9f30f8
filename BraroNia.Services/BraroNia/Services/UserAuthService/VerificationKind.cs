namespace BraroNia.Services.UserAuthService {

    /// <summary>
    /// Where a verification code is sent (SendVerificationCodeArgs.Type). Sent as its number.
    /// </summary>
    [UnityEngine.Scripting.PreserveAttribute]
    public enum VerificationKind
    {
        Phone = 0,
        Email = 1
    }
}
