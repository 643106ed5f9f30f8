using BraroNia.Services.Accounts.Sdk;

namespace BraroNia.Services.Accounts.Localize
{
    /// <summary>
    /// Texts in the current language: network terms and legacy error codes. InjectEvent and
    /// RemoveEvent hook the implementation to language changes.
    /// </summary>
    public interface ILocalization
    {
        string CurrentLanguage { get; set; }

        string GetNetLocalization(string key, string language, string defaultStr = "");

        string GetErrorCodeLocalization(LegacyErrCode err, string defaultStr = "");

        void InjectEvent();

        void RemoveEvent();
    }

    /// <summary>
    /// The localization the account SDK injects into Localization.
    /// </summary>
    public interface ILocalizationAccount : ILocalization
    {
    }
}
