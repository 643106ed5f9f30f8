namespace BraroNia.Services.Accounts.Utils
{
    /// <summary>
    /// Loads an asset by its path under Resources; null when it is missing or of another type.
    /// </summary>
    public interface IResources
    {
        T Load<T>(string resPath) where T : class;
    }
}
