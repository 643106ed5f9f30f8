using System.Collections.Generic;

namespace Libs.Localization
{
    /// <summary>
    /// The game's languages, named as UnityEngine.SystemLanguage names them. The numbers are
    /// shared with the server's language enum, member for member.
    /// </summary>
    public enum ClientLanguage
    {
        English = 0,
        Chinese = 1,
        ChineseTraditional = 2,
        Japanese = 3,
        Russian = 4,
        Korean = 5,
        Spanish = 6,
        Portuguese = 7,
        French = 8,
        German = 9,
        Indonesian = 10,
        Polish = 11,
        FarsiIran = 12,
        ArabicEgypt = 13,
        Vietnamese = 14,
        Thai = 15
    }

    public static class LanguageIdTransformer
    {
        /// <summary>
        /// The culture name of each language, as CultureInfo.GetCultureInfo takes it.
        /// </summary>
        public static readonly IDictionary<ClientLanguage, string> ClientLanguageToLanguageId =
            new Dictionary<ClientLanguage, string>
            {
                { ClientLanguage.English, "en" },
                { ClientLanguage.Chinese, "zh-CN" },
                { ClientLanguage.ChineseTraditional, "zh-TW" },
                { ClientLanguage.Japanese, "ja" },
                { ClientLanguage.Russian, "ru" },
                { ClientLanguage.Korean, "ko" },
                { ClientLanguage.Spanish, "es" },
                { ClientLanguage.Portuguese, "pt" },
                { ClientLanguage.French, "fr" },
                { ClientLanguage.German, "de" },
                { ClientLanguage.Indonesian, "id" },
                { ClientLanguage.Polish, "pl" },
                { ClientLanguage.FarsiIran, "fa-IR" },
                { ClientLanguage.ArabicEgypt, "ar-EG" },
                { ClientLanguage.Vietnamese, "vi" },
                { ClientLanguage.Thai, "th" }
            };
    }
}
