namespace BraroNia.Services.Accounts.Utils
{
    /// <summary>
    /// A string cipher (DESCrypt, RSACrypt, XORCrypt).
    /// </summary>
    public interface ICrypt
    {
    }
}
