/*
 * Pairs a text value with a flag. The flag says whether the value is a localization key to
 * translate or text to show as is.
 */
using ObroMex.Core.Models.Reports.Enums;

namespace ObroMex.Core.Models.Reports
{
    public class DynamicLocalizationModel
    {
        public string Value { get; set; }

        public bool IsLocalization { get; set; }

        public DynamicLocalizationModel()
        {

        }
        public DynamicLocalizationModel(string value, bool isLocalization)
        {
            Value = value;
            IsLocalization = isLocalization;
        }
    }
}
