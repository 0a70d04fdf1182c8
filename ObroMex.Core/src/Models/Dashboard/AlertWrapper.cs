/*
 * Turns an AlertModel into display values: assigning Alert, including through the one-argument
 * constructor, at once recomputes the title, colors and icon, so the parameterless constructor
 * leaves them all null until Alert is set.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Models.Dashboard
{
    public class AlertWrapper
    {
        private AlertModel _alert;
        public AlertWrapper()
        {
        }

        public AlertWrapper(AlertModel alert)
        {
            Alert = alert;
        }

        public AlertModel Alert
        {
            get => _alert;
            set
            {
                _alert = value;
                SeAlert();
            }
        }

        public string DisplayTitle { get; set; }
        public string HeaderColor { get; set; }
        public string BodyColor { get; set; }
        public string IconName { get; set; }

        public string CalcDate { get; set; }

        /// <summary>
        /// Returns early on null, so clearing Alert keeps the previous title, colors and icon. The
        /// title is the translation of "Alarts_" followed by the AlertLocalization enum name.
        /// </summary>
        private void SeAlert()
        {
            if (_alert == null)
            {
                return;
            }
            
            DisplayTitle = TextSourceValueConverter.Instance.GetTranslation(string.Format("Alarts_{0}", _alert.AlertLocalization));
            SetColorBackground();
            IconName = SearchHelper.GetIconForEntity(_alert.EntityType);
        }

        private void SetColorBackground()
        {
            switch (_alert.AlertType)
            {
                case AlertTypes.Warning:
                case AlertTypes.Alert:
                case AlertTypes.Critical:
                case AlertTypes.Error:
                    BodyColor = "#E42420";
                    HeaderColor = "#A51E22";
                    break;
                case AlertTypes.Maintenance:
                    BodyColor = "#1999D6";
                    HeaderColor = "#2978A0";
                    break;
                // Any other alert type leaves both colors untouched, so a wrapper given a new
                // alert keeps the old alert's colors.
                default:
                    return;
            }
        }

    }
}
