/*
 * Looks up localized text for a key, preferring a non-empty converter parameter over the bound
 * value as the key.
 */
using System;
using System.Globalization;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class TextSourceValueConverter : MvxValueConverter<string, string>
    {
        /// <summary>
        /// Shared instance, created on the first access of Instance.
        /// </summary>
        private static readonly Lazy<TextSourceValueConverter> Lazy = new Lazy<TextSourceValueConverter>(() => new TextSourceValueConverter());
        public static TextSourceValueConverter Instance => Lazy.Value;

        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = !String.IsNullOrEmpty(parameter?.ToString()) ? parameter.ToString() : value;

            // With no usable key, null is returned and the localization service is not touched.
            if (String.IsNullOrEmpty(key))
                return null;

            return GetTranslation(key);
        }


        /// <summary>
        /// Resolves the service on every call, so it can also be called directly.
        /// </summary>
        public string GetTranslation(string key) => AppServices.GetIocDependcy<ILocalizationService>().TextSource[key];
    }
}
