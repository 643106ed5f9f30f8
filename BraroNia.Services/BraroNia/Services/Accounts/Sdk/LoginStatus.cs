namespace BraroNia.Services.Accounts.Sdk
{
    /// <summary>
    /// Where the account state stands. The zero member is the state before any login and after a
    /// logout.
    /// </summary>
    public enum LoginStatus
    {
        UnLogin,
        LoggedIn,
        Registing,
        RegisteSuccess
    }
}
