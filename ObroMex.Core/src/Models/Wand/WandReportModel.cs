/*
 * Builds a report tile from a report key: the key is translated for the display name, and the icon
 * and hex tint come from a theme lookup keyed by the untranslated key.
 */
using static ObroMex.Core.Converters.StaticConverters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;

namespace ObroMex.Core.Models.Wand
{
    public class WandReportModel
    {
        public string Name { get; set; }
        public string IconName { get; set; }

        /// <summary>
        ///     hex value color
        /// </summary>
        public string TintColor { get; set; }

        public WandReportModel(string reportName)
        {
            Name = TextSourceConverter.GetTranslation(reportName);
            (string iconName, string tintColor) = ReportHelper.GetThemesByReportName(reportName);
            IconName = iconName;
            TintColor = tintColor;
        }
    }
}
