namespace BraroNia.Services.Accounts.Sdk
{
    /// <summary>
    /// Which sign-up panel the account window shows, from the password grant's
    /// AllowRegister.AccountType. None (no password grant) falls back to the e-mail panel.
    /// </summary>
    public enum RegisterPlaneType
    {
        None,
        Phone,
        Email
    }
}
