/*
 * Connects ILocalizationAccount to LocalizationManager: it gets and sets the current language,
 * looks up terms with a fallback default, and resolves error-code text through a chain of
 * fallbacks. InjectEvent and RemoveEvent attach and detach a handler that forwards
 * LocalizationManager's localize event to the Localization singleton.
 */
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core.Libs;
using BraroNia.Services.Utils.I2.Loc;

namespace BraroNia.Services.Accounts
{
    public class ConcreteLocalization : ILocalizationAccount
    {
        private const string ERRPREFIX = "Err/";

        public string CurrentLanguage {
            get => LocalizationManager.CurrentLanguage;
            set => LocalizationManager.CurrentLanguage = value;
        }

        public string GetNetLocalization(string key, string language, string defaultStr = "")
        {
            var netStr = LocalizationManager.GetTermTranslation(key, language);

            if (string.IsNullOrEmpty(netStr))
            {
                netStr = defaultStr;
            }

            return netStr;
        }

        /// <summary>
        /// Lookup order: the translation of "Err/" plus the enum name, with a null language; then
        /// defaultStr; then ErrCodeLocalize.GetMessage; then the enum name itself. A non-empty
        /// defaultStr therefore means ErrCodeLocalize is never consulted.
        /// </summary>
        public string GetErrorCodeLocalization(LegacyErrCode err, string defaultStr = "")
        {
            var netErrorCodeStr = GetNetLocalization(ERRPREFIX + err.ToString(), null, defaultStr);

            if (string.IsNullOrEmpty(netErrorCodeStr))
            {
                netErrorCodeStr = ErrCodeLocalize.GetMessage(err);
            }

            if (!string.IsNullOrEmpty(netErrorCodeStr))
            {
                return netErrorCodeStr;
            }
            
            return err.ToString();
        }

        public void InjectEvent()
        {
            // Each call adds one more subscription, so two calls forward every event twice until
            // RemoveEvent has also run twice.
            LocalizationManager.OnLocalizeEvent += LocalizeEvent;
        }

        private void LocalizeEvent()
        {
            Singleton<Localization>.Instance.OnLocalizeEvent?.Invoke();
        }

        public void RemoveEvent()
        {
            LocalizationManager.OnLocalizeEvent -= LocalizeEvent;
        }
    }
}
