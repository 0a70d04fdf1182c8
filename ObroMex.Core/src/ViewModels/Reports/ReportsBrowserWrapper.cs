/*
 * Builds one category group of the reports menu, with its rows, its title, its icon and, for
 * Health and Group, a days-left label for the trial. The constructor does all the work: it copies
 * the rows, finds the user's plan as the larger of the cow and heifer plans, and sets DaysLeft
 * only when that plan lies strictly between None and Premium and the trial reports its remaining
 * days. Unknown categories are logged.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Infra.Interface;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models.System.Login;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObroMex.Core.ViewModels.Reports
{
    public class ReportsBrowserWrapper : MvvmCross.ViewModels.MvxNotifyPropertyChanged
    {
        private List<ITemplate> _rows;
        private string _title;
        private string _iconName;

        /// <summary>
        /// Stays null unless the Health or Group case below sets it.
        /// </summary>
        public string DaysLeft { get; private set; }
        public ReportCategory Category { get; set; }

        public List<ITemplate> Rows
        {
            get { return _rows; }
            set { SetProperty(ref _rows, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string IconName
        {
            get { return _iconName; }
            set { SetProperty(ref _iconName, value); }
        }

        public ReportsBrowserWrapper(ReportCategory key, IEnumerable<ITemplate> group, PremiumTrialInfoModel premiumTrialInfo)
        {
            Category = key;
            // The title is the enum name itself, such as "Health".
            Title = key.ToString();
            Rows = group.ToList();

            // Stays None when there is no trial info or no actual plan, so no days-left label is
            // set.
            var plan = Models.System.BizModel.ApplicationPlan.None;
            if (premiumTrialInfo != null && premiumTrialInfo.ActualPlan != null)
            {
                var cowPlan = premiumTrialInfo.ActualPlan.Cows;
                var heifersPlan = premiumTrialInfo.ActualPlan.Heifers;
                // Takes the higher of the two plans by byte value, so a cow plan of 1 and a heifer
                // plan of 3 give plan 3.
                plan = (Models.System.BizModel.ApplicationPlan)Math.Max((byte)cowPlan, (byte)heifersPlan);
            }

            IconName = ReportHelper.GetIconByReportCategory(Category);
            switch (Category)
            {
                case ReportCategory.Health:
                    // Applies only to Health, and only to plans above None and below Premium.
                    if (plan > Models.System.BizModel.ApplicationPlan.None && plan < Models.System.BizModel.ApplicationPlan.Premium)
                    {
                        // A null RemainingDays leaves DaysLeft unset.
                        var daysLeft = premiumTrialInfo.RemainingDays;
                        if (daysLeft.HasValue)
                        {
                            DaysLeft = GetDaysLeftText(daysLeft.Value);
                        }
                    }
                    break;
                case ReportCategory.Group:
                    if (plan > Models.System.BizModel.ApplicationPlan.None && plan < Models.System.BizModel.ApplicationPlan.Premium)
                    {
                        var daysLeft = premiumTrialInfo.RemainingDays;
                        if (daysLeft.HasValue)
                        {
                            DaysLeft = GetDaysLeftText(daysLeft.Value);
                        }
                    }
                    break;
                case ReportCategory.Null:
                    break;
                case ReportCategory.Reproduction:
                    break;
                case ReportCategory.Maintenance:
                    break;
                case ReportCategory.YoungStock:
                    break;
                case ReportCategory.Finishing:
                    break;
                default:
                    // Any category not listed above is only logged; its group is still built,
                    // without DaysLeft.
                    AppServices.GetIocDependcy<Interfaces.ILogService>().LogInfoAndBreak($"Missing ReportCategory {Category}");
                    break;
            }
        }

        private string GetDaysLeftText(int daysLeftNum)
        {
            // Zero days shows the translated "EndingToday" text; any other count is prefixed to
            // the translated "DaysLeft" text, so 5 gives "5 " plus that text.
            if (daysLeftNum == 0)
            {
                return TextSourceValueConverter.Instance.GetTranslation("EndingToday");
            }
            else
            {
                return $"{daysLeftNum} {TextSourceValueConverter.Instance.GetTranslation("DaysLeft")}";
            }
        }
    }
}
