/*
 * Turns a bool into localized text: true looks up TrueKey and false looks up FalseKey in the
 * localization service's text source.
 */
using System;
using System.Globalization;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class BoolToTextValueConverter : MvxValueConverter<bool, string>
    {
        /// <summary>
        /// Resolved when the converter is constructed, so the service must already be registered
        /// when the first instance is made.
        /// </summary>
        private readonly ILocalizationService _localizationService = AppServices.GetIocDependcy<ILocalizationService>();

        public string TrueKey { get; set; }
        public string FalseKey { get; set; }

        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture) =>
            this._localizationService.TextSource[value ? TrueKey : FalseKey];
    }
}
