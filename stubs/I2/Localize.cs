// Replacement for the I2 Localization plug-in's Localize component (namespace BraroNia.Services.Utils.I2.Loc):
// it localizes its game object's text by a term, now and on every language change while enabled.
// The engine stand-in has no TMP text component yet, so for now the component keeps the term and the
// translated text it would write into that text; while the term has no text in the current language,
// nothing is written and the text keeps what it had.
using UnityEngine;

namespace BraroNia.Services.Utils.I2.Loc
{
    public class Localize : MonoBehaviour
    {
        string term;

        public string Term
        {
            get => term;
            set
            {
                term = value;
                OnLocalize();
            }
        }

        /// <summary>The translated text last written to the sibling text; null until one has been.</summary>
        public string Text { get; private set; }

        void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        void OnDisable() => LocalizationManager.OnLocalizeEvent -= OnLocalize;

        void OnLocalize()
        {
            if (string.IsNullOrEmpty(term)) return;
            var translation = LocalizationManager.GetTermTranslation(term, null);
            if (!string.IsNullOrEmpty(translation)) Text = translation;
        }
    }
}
