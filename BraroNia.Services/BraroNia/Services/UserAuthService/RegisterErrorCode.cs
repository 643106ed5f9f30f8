namespace BraroNia.Services.UserAuthService {

    /// <summary>
    /// Why /UserAuth/RegisterByPhone or /UserAuth/RegisterByEmail failed: the ErrorResponse's
    /// "error", cast by number.
    /// </summary>
    public enum RegisterErrorCode
    {
        UserAlreadyExists = 0,
        UnExpectError = 1,
        InvalidArgument = 2
    }
}
