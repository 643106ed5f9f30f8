namespace BraroNia.Services.Accounts.I18n
{
    /// <summary>
    /// The server's language enum. Its numbers are ClientLanguage's, member for member
    /// (Localization.ClientLanguage2ServerLanguage casts one to the other).
    /// </summary>
    public enum ServerLanguage
    {
        En = 0
    }
}
