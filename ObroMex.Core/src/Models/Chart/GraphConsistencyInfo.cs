/*
 * Bindable state of a chart's consistency panel: the severity drives the icon and colour, and the
 * two last-days figures are shown as text. SetInfo is the entry point. It opens the panel and then
 * routes the severity through the ConsistencySeverity setter, which fills in or clears the
 * remaining values.
 */
using ObroMex.Core.Models.Chart.Enums;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.Chart
{
    public class GraphConsistencyInfo : MvxNotifyPropertyChanged
    {
        private bool _isPanelOpen;
        public bool IsPanelOpen
        {
            get => _isPanelOpen;
            set => SetProperty(ref _isPanelOpen, value);
        }

        private string _severityIcon;
        public string SeverityIcon
        {
            get => _severityIcon;
            set => SetProperty(ref _severityIcon, value);
        }

        private string _severityColor;
        public string SeverityColor
        {
            get => _severityColor;
            set => SetProperty(ref _severityColor, value);
        }

        private string _lastDaysAverage;
        public string LastDaysAverage
        {
            get => _lastDaysAverage;
            set => SetProperty(ref _lastDaysAverage, value);
        }

        private string _lastDaysConsistency;
        public string LastDaysConsistency
        {
            get => _lastDaysConsistency;
            set => SetProperty(ref _lastDaysConsistency, value);
        }

        private ConsistencySeverity? _consistencySeverity;
        /// <summary>
        /// Assigning a value refreshes the icon and colour. Assigning null closes the panel and
        /// clears both figures, but keeps the last icon and colour.
        /// </summary>
        public ConsistencySeverity? ConsistencySeverity
        {
            get => _consistencySeverity;
            set
            {
                SetProperty(ref _consistencySeverity, value);
                if (_consistencySeverity.HasValue)
                    SetSeverityInfo();
                else
                {
                    IsPanelOpen = false;
                    LastDaysConsistency = null;
                    LastDaysAverage = null;
                }
            }
        }

        /// <summary>
        /// Only Intermediate and High have a mapping. Any other severity leaves the previous icon
        /// and colour in place.
        /// </summary>
        private void SetSeverityInfo()
        {
            switch (ConsistencySeverity)
            {
                case Enums.ConsistencySeverity.Intermediate:
                    SeverityColor = "#FFCC08";
                    SeverityIcon = "group_consistency_yellow";
                    break;
                case Enums.ConsistencySeverity.High:
                    SeverityColor = "#F04C39";
                    SeverityIcon = "group_consistency_red";
                    break;
            }
        }

        /// <summary>
        /// The panel opens before the severity check, so a call with no severity leaves the panel
        /// open with the earlier severity and figures unchanged. For example, SetInfo(High, 5,
        /// null) sets the High icon and colour, LastDaysAverage to "5" and LastDaysConsistency to
        /// null.
        /// </summary>
        public void SetInfo(ConsistencySeverity? consistencySeverity, int? lastDaysAverage, int? lastDaysConsistency)
        {
            IsPanelOpen = true;
            if (!consistencySeverity.HasValue || (!consistencySeverity.HasValue && consistencySeverity.Value == 0)) return;
            ConsistencySeverity = consistencySeverity;
            LastDaysAverage = lastDaysAverage.HasValue ? lastDaysAverage.ToString() : null;
            LastDaysConsistency = lastDaysConsistency.HasValue ? lastDaysConsistency.ToString() : null;
        }
    }
}
