namespace BraroNia.Services.UserAuthService {

    /// <summary>
    /// Why /UserProfile/UpdatePasswordAuthInfo failed: the ErrorResponse's "error", cast by number.
    /// </summary>
    public enum UpdatePasswordAuthInfoErrorKind
    {
        ValidateFailedAccountAlreadyTaken = 0,
        VerificationCodeNotValid = 1,
        MissingPassword = 2,
        MissingVerificationCode = 3,
        InvalidAccountType = 4,
        ValidateFailedPasswordNotCorrect = 5,
        ValidateFailedEmailAlreadyValidated = 6,
        ValidateFailedAlreadySet = 7
    }
}
