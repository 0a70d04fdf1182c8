/*
 * Wraps one report category for a dashboard view: the constructors fill the translated name and
 * icon from the category and store the callbacks, and three lazily created MvvmCross async
 * commands forward taps to those callbacks with the wrapper's Category and KPI. Each handler skips
 * a null callback, so a missing delegate makes its command do nothing. KpiName, the values,
 * ShowAddButton and ReportItems are not set by either constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Resources;
using MvvmCross.Commands;

namespace ObroMex.Core.Models.Dashboard
{
    public class DashboardCategoryWrapper
    {
        private string _secondaryValue;
        private ICommand _removeKpiCommand;
        private ICommand _reportItemClick;
        private ICommand _kpiItemClick;

        public DashboardCategoryWrapper(ReportCategory category, Func<ReportHeaderModel, Task> reportClick,
            Func<ReportCategory, Task> kpiClick, Func<ReportCategory, KpiName, Task> removeKpi, KpiName kpiNameEnumeration)
        {
            CategoryIcon = ReportHelper.GetIconByReportCategory(category);
            CategoryName = TextSourceValueConverter.Instance.GetTranslation(category.ToString());
            ReportClickFunc = reportClick;
            KpiClickFunc = kpiClick;
            Category = category;
            KpiRemoveFunc = removeKpi;
            KpiNameEnumeration = kpiNameEnumeration;
        }

        /// <summary>
        /// Leaves KpiClickFunc null and KpiNameEnumeration at its default, so KpiItemClickCommand
        /// does nothing and RemoveKpiCommand passes the default KpiName.
        /// </summary>
        public DashboardCategoryWrapper(ReportCategory category, Func<ReportHeaderModel, Task> reportClick,
             Func<ReportCategory, KpiName, Task> removeKpi)
        {
            CategoryIcon = ReportHelper.GetIconByReportCategory(category);
            CategoryName = TextSourceValueConverter.Instance.GetTranslation(category.ToString());
            ReportClickFunc = reportClick;
            Category = category;
            KpiRemoveFunc = removeKpi;
        }

        public Func<ReportHeaderModel, Task> ReportClickFunc { get; }
        public Func<ReportCategory, Task> KpiClickFunc { get; }
        
        public Func<ReportCategory, KpiName, Task> KpiRemoveFunc { get; }

        public KpiName KpiNameEnumeration { get; set; }

        public ReportCategory Category { get; set; }

        /// <summary>
        /// Built on first read and cached in its field, so every later read returns the same
        /// command instance.
        /// </summary>
        public ICommand RemoveKpiCommand
        {
            get
            {
                return _removeKpiCommand ?? (_removeKpiCommand =
                           new MvxAsyncCommand(OnRemoveKpiCommand));
            }
        }

        /// <summary>
        /// Takes the tapped ReportHeaderModel as the command parameter and hands it to
        /// ReportClickFunc.
        /// </summary>
        public ICommand ReportItemClickCommand
        {
            get
            {
                return _reportItemClick ?? (_reportItemClick =
                           new MvxAsyncCommand<ReportHeaderModel>(OnReportItemClick));
            }
        }

        public ICommand KpiItemClickCommand
        {
            get
            {
                return _kpiItemClick ?? (_kpiItemClick =
                           new MvxAsyncCommand(OnKpiItemClick));
            }
        }

        public string CategoryName { get; set; }
        public string CategoryIcon { get; set; }
        /// <summary>
        /// Display text only; the value given to KpiRemoveFunc is KpiNameEnumeration, not this
        /// string.
        /// </summary>
        public string KpiName { get; set; }
        public string MainValue { get; set; }
        public string MainValueColor { get; set; }
        public string SecondaryValue
        {
            get => _secondaryValue;
            // Wraps non-empty input in parentheses and turns null or empty into an empty string,
            // e.g. "12%" is stored as "(12%)"; setting an already wrapped value wraps it again.
            set => _secondaryValue = string.IsNullOrEmpty(value) ? string.Empty : $"({value})";
        }

        public bool ShowAddButton { get; set; }

        public ObservableCollection<ReportHeaderModel> ReportItems { get; set; }

        private async Task OnReportItemClick(ReportHeaderModel model)
        {
            if (ReportClickFunc != null)
            {
                await ReportClickFunc.Invoke(model);
            }
        }

        private async Task OnKpiItemClick()
        {
            if (KpiClickFunc != null)
            {
                await KpiClickFunc.Invoke(Category);
            }
        }

        /// <summary>
        /// Passes both Category and KpiNameEnumeration to KpiRemoveFunc; the KpiName string plays
        /// no part here.
        /// </summary>
        private async Task OnRemoveKpiCommand()
        {
            if (KpiRemoveFunc != null)
            {
                await KpiRemoveFunc.Invoke(Category, KpiNameEnumeration);
            }
        }
    }
}
