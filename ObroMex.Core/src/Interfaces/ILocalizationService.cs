/*
 * Loads text for a language code and farm mode and serves it through TextSource and TryGetText. It
 * raises OnLanguageCodeChanged with a string and translates language codes into display names.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Interfaces
{
    public interface ILocalizationService
    {
        event EventHandler<string> OnLanguageCodeChanged;

        string UserLanguageCode { get; }

        IndexerProvider<string, string> TextSource { get; }

        Task InitializeAsync();

        bool TryGetText(string key, out string textValue);

        void LoadTextProvider(string languageCode, FarmMode mode);

        string GetCurrentLanguageCodeTranslation();

        string GetLanguageCodeTranslation(string languageCode);

        string GetTwoDigitOfUserLanguageCode();
    }
}
