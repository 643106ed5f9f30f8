/*
 * Acts as a singleton front for an injected ILocalizationAccount. Until Inject is called, lookups
 * return their default strings and CurrentLanguage reads as empty; after it, every call is
 * forwarded to the injected object. Inject also moves event registration, unhooking the old
 * implementation before hooking the new one. Static helpers map client language names to the
 * server's language enum, and the current language to a CultureInfo.
 */
using System;
using System.Globalization;
using BraroNia.Services.Accounts.I18n;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core.Libs;
using Libs.Localization;
using UnityEngine;
using UnityEngine.Scripting;

namespace BraroNia.Services.Accounts.Localize
{
    [Preserve]
    public class Localization : Singleton<Localization>, Inject<ILocalizationAccount> , ILocalizationAccount, ILocalization
    {
        private ILocalization _localization;
        public Action OnLocalizeEvent;

        [Preserve]
        private Localization()
        {
            
        }

        /// <summary>
        /// Parses case-insensitively, e.g. "chinese" becomes ClientLanguage.Chinese; any name that
        /// fails to parse falls back to ServerLanguage.En.
        /// </summary>
        public static ServerLanguage ClientLanguage2ServerLanguage(string clientLanguageString)
        {
            var bParsed = Enum.TryParse(clientLanguageString, true, out ClientLanguage clientLanguage);
            if (!bParsed)
            {
                return ServerLanguage.En;
            }
            return ClientLanguage2ServerLanguage(clientLanguage);
        }
        
        public static ServerLanguage ClientLanguage2ServerLanguage(ClientLanguage clientLanguage)
        {
            // Converts by underlying number, so each ClientLanguage must share its numeric value
            // with the matching ServerLanguage member.
            return (ServerLanguage) clientLanguage;
        }
        
        public CultureInfo GetCultureFromCurrentLanguage()
        {
            // The parse result is discarded. On failure, including the empty string returned
            // before Inject, clientLanguage holds the enum's zero value. The culture is then
            // whatever that value maps to below, or the ArgumentException if it maps to none.
            _ = Enum.TryParse(CurrentLanguage, true, out ClientLanguage clientLanguage);
            return clientLanguage switch
            {
                ClientLanguage.English => CultureInfo.GetCultureInfo("en-US"),
                ClientLanguage.Chinese => CultureInfo.GetCultureInfo("zh-CN"),
                ClientLanguage.ChineseTraditional => CultureInfo.GetCultureInfo("zh-TW"),
                ClientLanguage.Japanese => CultureInfo.GetCultureInfo("ja-JP"),
                ClientLanguage.Russian => CultureInfo.GetCultureInfo("ru-RU"),
                ClientLanguage.Korean => CultureInfo.GetCultureInfo("ko-KR"),
                ClientLanguage.Spanish => CultureInfo.GetCultureInfo("es-ES"),
                ClientLanguage.Portuguese => CultureInfo.GetCultureInfo("pt-PT"),
                ClientLanguage.French => CultureInfo.GetCultureInfo("fr-FR"),
                ClientLanguage.German => CultureInfo.GetCultureInfo("de-DE"),
                ClientLanguage.Indonesian => CultureInfo.GetCultureInfo("id-ID"),
                ClientLanguage.Polish => CultureInfo.GetCultureInfo("pl-PL"),
                ClientLanguage.FarsiIran => CultureInfo.GetCultureInfo("fa-IR"),
                ClientLanguage.ArabicEgypt => CultureInfo.GetCultureInfo("ar-EG"),
                ClientLanguage.Vietnamese => CultureInfo.GetCultureInfo("vi-VN"),
                ClientLanguage.Thai => CultureInfo.GetCultureInfo("th-TH"),
                _ => throw new ArgumentException("Unsupported client language.")
            };
        }
        public string GetErrorCodeLocalization(LegacyErrCode err, string defaultStr = "")
        {
            if (_localization==null)
            {
                return defaultStr;
            }

            return _localization.GetErrorCodeLocalization(err, defaultStr);
        }

        /// <summary>A cloud-save code, as the LegacyErrCode of the same number.</summary>
        public string GetErrorCodeLocalization(Generated.LanreVio.Err err, string defaultStr = "") => GetErrorCodeLocalization((LegacyErrCode)err, defaultStr);

        /// <summary>
        /// Forwards without a null check, so it needs Inject to have been called first.
        /// </summary>
        public void InjectEvent()
        {
            _localization.InjectEvent();
        }

        public void RemoveEvent()
        {
            _localization.RemoveEvent();
        }

        public string GetNetLocalization(string  key, string defaultStr = "")
        {
            if (_localization==null)
            {
                return defaultStr;
            }

            // Passes null as the language, leaving the choice of language to the injected
            // implementation.
            return _localization.GetNetLocalization(key,null,defaultStr);
        }

        public string CurrentLanguage
        {
            get
            {
                if (_localization==null)
                {
                    return string.Empty;
                }

                return _localization.CurrentLanguage;
            }
            set
            {
                // Before Inject the assignment is dropped, so a language set that early is not
                // remembered.
                if (_localization!=null)
                {
                    _localization.CurrentLanguage=value;
                }
            }
        }

        public string GetNetLocalization(string key, string language, string defaultStr = "")
        {
            if (_localization==null)
            {
                return defaultStr;
            }
            return _localization.GetNetLocalization(key, language, defaultStr);
        }

        /// <summary>
        /// Unhooks the previous implementation's events before replacing it, so the old one stops
        /// receiving them. t must be non-null because InjectEvent is called on it right after.
        /// </summary>
        public void Inject(ILocalizationAccount t)
        {
            if (_localization!=null)
            {
                _localization.RemoveEvent();
            }
            _localization = t;
            _localization.InjectEvent();
        }
    }
}
