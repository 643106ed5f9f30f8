namespace BraroNia.Services.Accounts.Sdk
{
    /// <summary>
    /// Which sign-in panel the account window shows, from the password grant's AllowLogin. None
    /// (no password grant) falls back to the e-mail panel.
    /// </summary>
    public enum LoginPlaneType
    {
        None,
        PhoneOrEmail,
        EmailOnly
    }
}
