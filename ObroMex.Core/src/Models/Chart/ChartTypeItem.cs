/*
 * Bindable entry for one selectable chart type in a list of charts. The constructor maps the graph
 * type to a translated display name and decides whether its setup button is hidden, and the
 * selection state drives the entry's colour. The list position is fixed at construction through
 * Index, while IsLast is set from outside. Translations are looked up through
 * TextSourceValueConverter.Instance once, at construction, and this class does not refresh
 * NameTranslation afterwards.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Chart.Enums;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.Chart
{
    public class ChartTypeItem : MvxNotifyPropertyChanged
    {
        #region Private fields

        private GraphType _graphType;

        private string _nameTranslation;

        private bool _isSelected;

        private bool _isSetupBtnHidden;

        private string _color;

        private bool _isLast;

        #endregion Private fields

        #region Constructor

        /// <summary>
        /// IsSelected is set to false here so that its setter also assigns the unselected colour.
        /// Without this, Color would stay null until the first selection change.
        /// </summary>
        public ChartTypeItem(GraphType graphType, int index)
        {
            Index = index;
            GraphType = graphType;
            IsSelected = false;
            // Each case picks a translation key. Graph types with no case keep a null
            // NameTranslation and a visible setup button, because IsSetupBtnHidden defaults to
            // false. Several types share one key: HealthGraph and FinishingHealthGraph both get
            // the health label, and GroupDailyHeatStressGraph and BranchHeatStressGraph both get
            // the daily heat stress label.
            switch (graphType)
            {
                case GraphType.RepoductionGraph:
                    NameTranslation = TextSourceValueConverter.Instance.GetTranslation("CowChartView_Heat");
                    break;
                case GraphType.HealthGraph:
                case GraphType.FinishingHealthGraph:
                    NameTranslation = TextSourceValueConverter.Instance.GetTranslation("CowChartView_Health");
                    break;
                // Activity, rumination and both consistency graph families hide the setup button;
                // the other listed types leave it visible.
                case GraphType.ActivityGraph:
                    IsSetupBtnHidden = true;
                    NameTranslation = TextSourceValueConverter.Instance.GetTranslation("GroupChartView_RoutineActivity");
                    break;
                case GraphType.RuminationGraph:
                    IsSetupBtnHidden = true;
                    NameTranslation = TextSourceValueConverter.Instance.GetTranslation("GroupChartView_RoutineRumination");
                    break;
                case GraphType.GroupConsistencyGraph:
                case GraphType.FinishingGroupConsistencyGraph:
                    IsSetupBtnHidden = true;
                    NameTranslation = TextSourceValueConverter.Instance.GetTranslation("GroupChartView_RuminationConsistency");
                    break;
                case GraphType.GroupHeatStressGraph:
                case GraphType.FinishingGroupDailyHeatStressGraph:

                    NameTranslation = TextSourceValueConverter.Instance.GetTranslation("GroupChartView_RoutineHeatStress");
                    break;
                case GraphType.GroupDailyHeatStressGraph:
                    NameTranslation = TextSourceValueConverter.Instance.GetTranslation("GroupChartView_DailyHeatstress");
                    break;
                case GraphType.BranchHeatStressGraph:
                    NameTranslation = TextSourceValueConverter.Instance.GetTranslation("GroupChartView_DailyHeatstress");
                    break;
                case GraphType.BranchConsistencyGraph:
                    NameTranslation = TextSourceValueConverter.Instance.GetTranslation("GroupChartView_RuminationConsistency");
                    IsSetupBtnHidden = true;
                    break;
            }
        }

        #endregion Constructor

        #region Properties

        public GraphType GraphType
        {
            get => _graphType;
            set => SetProperty(ref _graphType, value);
        }

        public string NameTranslation
        {
            get => _nameTranslation;
            set => SetProperty(ref _nameTranslation, value);
        }

        /// <summary>
        /// Every assignment reassigns Color, even when the value is unchanged: true gives the
        /// selected colour and false the unselected one. A Color set directly is therefore
        /// overwritten on the next IsSelected assignment.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                SetProperty(ref _isSelected, value);
                if (_isSelected)
                {
                    Color = "#178B82";
                }
                else
                {
                    Color = "#003040";
                }
            }
        }

        public bool IsSetupBtnHidden
        {
            get => _isSetupBtnHidden;
            set => SetProperty(ref _isSetupBtnHidden, value);
        }

        public string Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }

        public bool IsLast
        {
            get => _isLast;
            set => SetProperty(ref _isLast, value);
        }

        /// <summary>
        /// Read-only position passed to the constructor. Unlike the other properties, it raises no
        /// change notification.
        /// </summary>
        public int Index { get; }

        #endregion Properties
    }
}
