/*
 * Keeps the client identity sent with every service request (distro, unique id, versions, game id,
 * language, locale, platform and bearer token) and mirrors it into an HttpClient's default
 * headers. From builds the context while no client is attached, so the setters only store values.
 * PrepareHttpClient then attaches a client and writes all headers at once. After that, each setter
 * removes and re-adds its header, so the attached client always carries the latest value.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using UnityEngine;
using UnityEngine.Scripting;

namespace BraroNia.Services.Core
{
    using System.Globalization;
    using global::Libs.Localization;

    public class SdkContext
    {
        /// <summary>
        /// Null until PrepareHttpClient runs; every setter checks it before touching headers.
        /// </summary>
        private HttpClient HttpClient { get; set; }
        
        private string _gameLang { get; set; }
        private string _token { get; set; }
        private string _locale { get; set; }
        private string _distroId { get; set; }
        private string _uniqueId { get; set; }
        private string _gameVersion { get; set; }
        private string _gameId { get; set; }
        private string _deliveryPlatform { get; set; }
        private string _sdkVersion { get; set; }

        public string Locale
        {
            get => _locale;
            set
            {
                _locale = value;
                // Removing before adding keeps a single value per header; Add alone would append a
                // second one.
                HttpClient?.DefaultRequestHeaders.Remove("x-locale");
                HttpClient?.DefaultRequestHeaders.Add("x-locale", _locale);
            }
        }
        
        public string DistroId
        {
            get => _distroId;
            set
            {
                _distroId = value;
                HttpClient?.DefaultRequestHeaders.Remove("x-distro-id");
                // ToString is called on the value, so assigning null throws once a client is
                // attached; without a client the null-conditional skips the call.
                HttpClient?.DefaultRequestHeaders.Add("x-distro-id", _distroId.ToString());
            }
        }

        public string UniqueId
        {
            get => _uniqueId;
            set
            {
                _uniqueId = value;
                HttpClient?.DefaultRequestHeaders.Remove("x-unique-id");
                HttpClient?.DefaultRequestHeaders.Add("x-unique-id", _uniqueId.ToString());
            }
        }

        public string GameVersion
        {
            get => _gameVersion;
            set
            {
                _gameVersion = value;
                HttpClient?.DefaultRequestHeaders.Remove("x-game-version");
                HttpClient?.DefaultRequestHeaders.Add("x-game-version", _gameVersion.ToString());
            }
        }

        public string SDKVersion
        {
            get => _sdkVersion;
            set
            {
                _sdkVersion = value;
                HttpClient?.DefaultRequestHeaders.Remove("x-sdk-version");
                HttpClient?.DefaultRequestHeaders.Add("x-sdk-version", _sdkVersion.ToString());
            }
        }

        public string GameId
        {
            get => _gameId;
            set
            {
                _gameId = value;
                HttpClient?.DefaultRequestHeaders.Remove("x-game-id");
                HttpClient?.DefaultRequestHeaders.Add("x-game-id", _gameId.ToString());
            }
        }

        public string DeliveryPlatform
        {
            get => _deliveryPlatform;
            set
            {
                _deliveryPlatform = value;
                
                HttpClient?.DefaultRequestHeaders.Remove("x-delivery-platform");
                // A null or empty platform leaves the header absent instead of sending an empty
                // value.
                if (!String.IsNullOrEmpty(_deliveryPlatform))
                {
                    HttpClient?.DefaultRequestHeaders.Add("x-delivery-platform", _deliveryPlatform.ToString());
                }
            }
        }

        public string Token
        {
            get => _token;
            set
            {
                _token = value;
                if (HttpClient != null)
                {
                    // A null or empty token removes the Authorization header; otherwise the token
                    // is sent as a Bearer credential.
                    HttpClient.DefaultRequestHeaders.Authorization = !string.IsNullOrEmpty(Token)
                        ? new AuthenticationHeaderValue("Bearer", Token)
                        : null;
                }
            }
        }
        public string GameLang
        {
            get => _gameLang;
            set
            {
                _gameLang = value;
                SettingAcceptLanguage(value);
            }
        }

        private void SettingAcceptLanguage(string value)
        {
            if (HttpClient != null)
            {
                HttpClient.DefaultRequestHeaders.AcceptLanguage.Clear();
                // Only names of ClientLanguage values that LanguageIdTransformer maps to a
                // language id add a game-language entry; other names skip straight to the device
                // entry.
                if (Enum.TryParse(value, out ClientLanguage clientLanguageValue) &&
                    LanguageIdTransformer.ClientLanguageToLanguageId.TryGetValue(clientLanguageValue, out var lanId))
                {
                    var culture = CultureInfo.GetCultureInfo(lanId);
                    var regionInfo = RegionInfo.CurrentRegion;
                    // A neutral culture gets the device region appended, e.g. "en" with region
                    // "US" gives "en-US"; a specific culture is used as is.
                    var headValue = culture.IsNeutralCulture ? $"{culture.Name}-{regionInfo.Name}" : culture.Name;
                     
                    HttpClient.DefaultRequestHeaders.AcceptLanguage.TryParseAdd(headValue);
                }

                // The device language and region are always added after the game language, so the
                // header lists the game language first when one was found.
                HttpClient.DefaultRequestHeaders.AcceptLanguage.TryParseAdd(
                    $"{CultureInfo.CurrentCulture.TwoLetterISOLanguageName}-{RegionInfo.CurrentRegion.Name}");
                
                // Reset here too, so the x-game-lang value added earlier in PrepareHttpClient ends
                // up as a single value.
                HttpClient.DefaultRequestHeaders.Remove("x-game-lang");
                HttpClient.DefaultRequestHeaders.Add("x-game-lang", _gameLang.ToString());
            }
        }

        /// <summary>
        /// Returns the installed UI culture name unless value names a mapped ClientLanguage, in
        /// which case that language's culture name is returned.
        /// </summary>
        public static string ConvertSystemLanguageToGameLanguage(string value)
        {
            var currentCultureName = CultureInfo.InstalledUICulture.Name;

            if (Enum.TryParse(value, out ClientLanguage clientLanguageValue) &&
                LanguageIdTransformer.ClientLanguageToLanguageId.TryGetValue(clientLanguageValue, out var lanId))
            {
                currentCultureName = CultureInfo.GetCultureInfo(lanId).Name;
            }
                    
            return currentCultureName;
        }
        
        public static SdkContext From(string distroId, string gameLang, string version, string gameId, string deliveryPlatform)
        {
            // A bad format is only logged and setup carries on. The check runs before the suffix
            // strip, so "1.0.0_mitest" splits into three parts and passes.
            if (version.Split('.', StringSplitOptions.None).Length != 3)
            {
                Debug.LogError("Game version must be in x.x.x format,ex 1.0.0");
            }

            if (version.EndsWith("_mitest"))
            {
                // Strips the seven-character suffix, turning "1.0.0_mitest" into "1.0.0".
                version = version.Substring(0, version.Length - 7);
            }

            // The setters run here with no client, so only values are stored; _locale is assigned
            // to the field directly from the device culture and region.
            return new SdkContext
            {
                GameLang = gameLang,
                _locale = $"{CultureInfo.CurrentCulture.TwoLetterISOLanguageName}-{RegionInfo.CurrentRegion.Name}",
                DistroId = distroId,
                UniqueId = NativeAdapter.GetUniqueId(),
                SDKVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                GameVersion = version,
                GameId = gameId,
                DeliveryPlatform = deliveryPlatform
            };
        }

        /// <summary>
        /// Expects a client without these headers, because Add appends: calling this twice on one
        /// client gives duplicate header values. GameLang and GameId must be non-null because
        /// ToString is called on them.
        /// </summary>
        public HttpClient PrepareHttpClient(HttpClient httpClient)
        {
            HttpClient = httpClient;

            HttpClient.DefaultRequestHeaders.Add("x-distro-id", DistroId);
            HttpClient.DefaultRequestHeaders.Add("x-unique-id", UniqueId);
            HttpClient.DefaultRequestHeaders.Add("x-locale", Locale);
            HttpClient.DefaultRequestHeaders.Add("x-game-version", GameVersion);
            HttpClient.DefaultRequestHeaders.Add("x-game-lang", GameLang.ToString());
            HttpClient.DefaultRequestHeaders.Add("x-game-id", GameId.ToString());
            
            if (!String.IsNullOrEmpty(DeliveryPlatform))
            {
                HttpClient.DefaultRequestHeaders.Add("x-delivery-platform", DeliveryPlatform.ToString());
            }

            HttpClient.DefaultRequestHeaders.Add("x-sdk-version", SDKVersion);

            // Runs after the headers above so it can replace x-game-lang and build Accept-Language
            // from GameLang.
            SettingAcceptLanguage(GameLang);

            HttpClient.DefaultRequestHeaders.Authorization = !string.IsNullOrEmpty(Token)
                ? new AuthenticationHeaderValue("Bearer", Token)
                : null;
            return HttpClient;
        }
    }
}
