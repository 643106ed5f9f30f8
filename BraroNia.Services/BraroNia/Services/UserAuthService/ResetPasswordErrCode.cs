namespace BraroNia.Services.UserAuthService {

    /// <summary>
    /// Why /UserAuth/ResetPasswordByPhone or /UserAuth/ResetPasswordByEmail failed: the
    /// ErrorResponse's "error", cast by number. Unauthenticated is a wrong verification code.
    /// </summary>
    public enum ResetPasswordErrCode
    {
        UserNotExists = 0,
        InvalidArgument = 1,
        Unauthenticated = 2
    }
}
