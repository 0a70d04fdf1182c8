/*
 * Tracks the user's language code and loads translated text into the dictionary text provider
 * resolved from the IoC container. InitializeAsync reads the cached farm mode and language and
 * hands them to LoadTextProvider. LoadTextProvider sets the code, which raises
 * OnLanguageCodeChanged, then loads "en-us" texts for the farm mode and, for non-English codes,
 * the user's language as well. Lookups go through that same provider, either via TryGetText or the
 * lazily built TextSource indexer. The remaining methods turn a language code into a display name
 * or into its first two characters.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.Localisation;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using MvvmCross.Localization;
using System;
using System.Threading.Tasks;

namespace ObroMex.Core.Services
{
    public class LocalizationService : ILocalizationService
    {


        /// <summary>
        /// Backing field, written only through UserLanguageCode so that every change raises the
        /// event.
        /// </summary>
        private string _userLanguageCode;
        public event EventHandler<string> OnLanguageCodeChanged;
        protected readonly ILogService _logService = AppServices.GetIocDependcy<ILogService>();

        public string UserLanguageCode
        {
            get { return _userLanguageCode; }
            set
            {
                // The event fires on every assignment, even when the value is unchanged, and
                // receives the new code, which may be null.
                _userLanguageCode = value;
                OnLanguageCodeChanged?.Invoke(this, _userLanguageCode);
            }
        }

        /// <summary>
        /// Resolved once at construction; the direct cast throws InvalidCastException if the
        /// registered IMvxTextProvider is a different non-null type.
        /// </summary>
        protected readonly DictionaryTextProvider _textProvider = (DictionaryTextProvider)AppServices.GetIocDependcy<IMvxTextProvider>();

        private IndexerProvider<string, string> _textSource;
        /// <summary>
        /// Built on first access and then reused; each indexer read calls GetText at that moment,
        /// so texts loaded afterwards are visible through it.
        /// </summary>
        public virtual IndexerProvider<string, string> TextSource => _textSource ?? (_textSource = new IndexerProvider<string, string>(key => _textProvider.GetText(key)));

        public virtual async Task InitializeAsync()
        {
            // Dairy is both the factory default and the fallback when no plan is cached.
            var farmModePlan = await CacheHelper.GetObject<FarmMode>("FarmModePlan", () => FarmMode.Dairy, CacheType.UserAccount, false, FarmMode.Dairy);
            var userLanguage = await CacheHelper.GetObject<string>("UserLanguage", cacheType: CacheType.UserAccount);
            LoadTextProvider(userLanguage, farmModePlan);
        }

        public virtual bool TryGetText(string key, out string textValue)
        {
            return _textProvider.TryGetText(key, out textValue);
        }

        public virtual void LoadTextProvider(string languageCode, FarmMode mode)
        {
            try
            {
                // Assigned before any loading, so listeners are notified even if a later step
                // throws.
                UserLanguageCode = languageCode;
                // The provider is resolved again here instead of reusing _textProvider.
                var dictionaryTextProvider = (DictionaryTextProvider)AppServices.GetIocDependcy<IMvxTextProvider>();
                if (dictionaryTextProvider != null)
                {
                    // The "en-us" texts are loaded first for every language and mode.
                    dictionaryTextProvider.LoadLanguage("en-us", mode);
                    // Both English variants use only the "en-us" texts; e.g. "en-gb" loads once,
                    // while "de-de" loads "en-us" and then "de-de".
                    if (UserLanguageCode != "en-us" && UserLanguageCode != "en-gb")
                    {
                        dictionaryTextProvider.LoadLanguage(UserLanguageCode, mode);
                    }
                }
                _logService.Info("SETUP", $"Application language set to {UserLanguageCode}, Mode {mode}");
            }
            catch
            {
                // Any exception is logged as a warning, and UserLanguageCode keeps the value
                // already assigned above.
                _logService.Warn("SETUP", $"LoadTextProvider failed. Application language set to en-us");
            }
        }

        public string GetCurrentLanguageCodeTranslation()
        {
            return GetLanguageCodeTranslation(UserLanguageCode);
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "EN-US" falls through to the log and the empty
        /// result; both Portuguese codes map to the same name.
        /// </summary>
        public string GetLanguageCodeTranslation(string languageCode)
        {
            switch (languageCode)
            {
                case "en-us":
                    return "English (US)";
                case "en-gb":
                    return "English (UK)";
                case "de-de":
                    return "Deutsch";
                case "fr-fr":
                    return "Français";
                case "nl-nl":
                    return "Nederlands";
                case "es-mx":
                    return "Español";
                case "fi-fi":
                    return "Suomi";
                case "da-dk":
                    return "Dansk";
                case "nb-no":
                    return "Norsk";
                case "it-it":
                    return "Italiano";
                case "pt-pt":
                    return "Português";
                case "pt-br":
                    return "Português";
                case "zh-chs":
                    return "简体字";
                case "zh-cht":
                    return "正體字";
                case "ko-kr":
                    return "한국어";
                case "ja-jp":
                    return "日本語";
                case "cs-cz":
                    return "Čzech";
                case "pl-pl":
                    return "Polski";
                case "lt-lt":
                    return "Lietuviškai";
                case "sv-se":
                    return "Svenska";
                case "hu-hu":
                    return "Magyar";
                case "sl-si":
                    return "Slovenščina";
                case "sk-sk":
                    return "Slovák";
                case "ro-ro":
                    return "Română";
                case "bg-bg":
                    return "Български";
                case "tr-tr":
                    return "Türkçe";
                case "lv-lv":
                    return "Latviski";
                case "el-gr":
                    return "Ελληνικά";
                case "ru-ru":
                    return "Русский";
                case "th-th":
                    return "คนไทย";
                case "et-ee":
                    return "Eestlane";
                case "vi-vn":
                    return "Tiếng Việt";
            }
            // Unknown and null codes are logged and give an empty string.
            _logService.LogInfoAndBreak($"Missing Language Code {languageCode}");
            return "";
        }

        public string GetTwoDigitOfUserLanguageCode()
        {
            var userLanguageCode = UserLanguageCode;
            // Null or one-character codes fall back to "en-us", giving "en"; otherwise e.g.
            // "de-de" yields "de".
            if (userLanguageCode == null || userLanguageCode.Length < 2)
            {
                userLanguageCode = "en-us";
            }
            return userLanguageCode.Substring(0, 2);
        }
    }
}
