// Replacement for the I2 Localization plug-in's LocalizationManager (namespace BraroNia.Services.Utils.I2.Loc,
// where the code carries the plug-in). Its language source is the text asset Resources/I2Languages.json:
// { "languages": [ language names ], "terms": { term: { language name: text } } }.
// A term that is missing, or that has no text in the asked language, translates to null, so that the
// callers' own fallbacks apply.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BraroNia.Services.Utils.I2.Loc
{
    public static class LocalizationManager
    {
        sealed class LanguageSource
        {
            [JsonProperty("languages")] public List<string> Languages = new List<string>();
            [JsonProperty("terms")] public Dictionary<string, Dictionary<string, string>> Terms =
                new Dictionary<string, Dictionary<string, string>>();
        }

        // Loaded on first use; an absent asset gives a source with no languages and no terms.
        static readonly Lazy<LanguageSource> source = new Lazy<LanguageSource>(() =>
        {
            var asset = Resources.Load<TextAsset>("I2Languages");
            return asset == null
                ? new LanguageSource()
                : JsonConvert.DeserializeObject<LanguageSource>(asset.text) ?? new LanguageSource();
        });

        static string currentLanguage = "English";

        /// <summary>Raised after CurrentLanguage has changed to another value.</summary>
        public static event Action OnLocalizeEvent;

        /// <summary>The language that GetTermTranslation uses when it is given none. Any name is kept as
        /// given; a name that the source lacks simply has no texts.</summary>
        public static string CurrentLanguage
        {
            get => currentLanguage;
            set
            {
                if (currentLanguage == value) return;
                currentLanguage = value;
                OnLocalizeEvent?.Invoke();
            }
        }

        /// <summary>Whether the source has the language (names compared exactly). With
        /// matchWithoutRegion, a trailing region such as "English (United States)" is also tried without
        /// it. The source is loaded on first use and has no disabled languages, so the other two flags
        /// change nothing here.</summary>
        public static bool HasLanguage(string language, bool matchWithoutRegion, bool initialize, bool skipDisabled)
        {
            if (string.IsNullOrEmpty(language)) return false;
            var languages = source.Value.Languages;
            if (languages.Contains(language)) return true;
            if (!matchWithoutRegion) return false;
            var region = language.IndexOf(" (", StringComparison.Ordinal);
            return region > 0 && languages.Contains(language.Substring(0, region));
        }

        /// <summary>The term's text in overrideLanguage, or in CurrentLanguage when that is null or empty;
        /// null when the term is missing or has no text in that language.</summary>
        public static string GetTermTranslation(string term, string overrideLanguage)
        {
            if (string.IsNullOrEmpty(term)) return null;
            var language = string.IsNullOrEmpty(overrideLanguage) ? currentLanguage : overrideLanguage;
            if (language == null) return null;
            return source.Value.Terms.TryGetValue(term, out var texts) && texts != null
                && texts.TryGetValue(language, out var text)
                ? text
                : null;
        }
    }
}
