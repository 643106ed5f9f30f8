namespace BraroNia.Services.Accounts.Localize
{
    /// <summary>
    /// Something that switches the SDK's language (AccountSdk).
    /// </summary>
    public interface ISwitchLanguage
    {
    }
}
