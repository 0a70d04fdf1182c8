/*
 * Localization service that passes every looked-up string through a pseudo-translation, built with
 * a percentage that defaults to 40. InitializeAsync reads the cached farm mode, falling back to
 * dairy, and loads the text provider for "en-gb". The text source and TryGetText then fetch base
 * text from _textProvider and transform it.
 */
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.Localisation;
using ObroMex.Core.Models.Enums;
using System;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using MvvmCross;
using MvvmCross.Localization;

namespace ObroMex.Core.Services
{
    public class PseudoLocalizationService : LocalizationService
    {
        private readonly PsuedoLocalization _psuedoLocalization;
        private IndexerProvider<string, string> _textSource;
        /// <summary>
        /// The indexer provider is created on first access and then reused. Each key lookup
        /// translates the provider's current text at that moment.
        /// </summary>
        public override IndexerProvider<string, string> TextSource =>
            _textSource ?? (_textSource = new IndexerProvider<string, string>(key =>
            {
                var text = _textProvider.GetText(key);
                return _psuedoLocalization.PsuedoTranslate(text);
            }));

        public PseudoLocalizationService(double precentage = 40)
        {
            _psuedoLocalization = new PsuedoLocalization(precentage);
        }

        #region Interface implementations 
        public override async Task InitializeAsync()
        {
            var farmMode = await CacheHelper.GetObject<FarmMode>("FarmModePlan", () => FarmMode.Dairy);
            LoadTextProvider("en-gb", farmMode);
        }

        public override bool TryGetText(string key, out string textValue)
        {
            var baseValue = string.Empty;
            // The translation is applied even when the lookup fails, so textValue is the
            // translated form of whatever the provider left in baseValue. The boolean returned is
            // the provider's own result.
            var result = _textProvider.TryGetText(key, out baseValue);
            textValue = _psuedoLocalization.PsuedoTranslate(baseValue);
            return result;
        }

        public override void LoadTextProvider(string languageCode, FarmMode mode)
        {
            try
            {
                UserLanguageCode = languageCode;

                // If the registered provider is not a DictionaryTextProvider, this cast throws,
                // and the catch below turns that into a warning.
                var textProvider = (DictionaryTextProvider)AppServices.GetIocDependcy<IMvxTextProvider>();
                if (textProvider != null)
                {
                    // On base en-us override setup language with text
                    // SetLanguage will attempt to load language either way (cache or assembly)
                    textProvider.LoadLanguage("en-us", mode);
                    // Load up the user selected language into localization services
                    if (UserLanguageCode != "en-us" && UserLanguageCode != "en-gb")
                        textProvider.LoadLanguage(UserLanguageCode, mode);
                }

                _logService.Info("SETUP", $"Application language set to {UserLanguageCode}, Mode {mode}");
            }
            catch
            {
                _logService.Warn("SETUP", "LoadTextProvider failed. Application language set to en-us");
            }
        }
        #endregion
    }
}
