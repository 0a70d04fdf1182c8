/*
 * Maps report values to display resources: badge texts and colors, status and category icon names,
 * tile themes, hex colors, relative-time labels and localized names. Most members are switches
 * over enums. Unmapped values are logged through a log service resolved once from the MvvmCross
 * IoC container and fall back to empty, null or default colors. Texts come from
 * TextSourceValueConverter translations, and time labels are measured against local DateTime.Now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Client;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.ViewModels.Reports;
using MvvmCross;
using Newtonsoft.Json;

namespace ObroMex.Core.Helpers
{
    public static class ReportHelper
    {
        /// <summary>
        /// Resolved by the static field initializer the first time the class is used, so the log
        /// service must already be registered. If resolution throws, the type initializer fails and
        /// every member of the class becomes unusable.
        /// </summary>
        static readonly ILogService _logService = Mvx.IoCProvider.Resolve<ILogService>();
        
        
        /// <summary>
        /// Starts from an empty wrapper with no badge. DNB, Male and Bull set a translated title, a
        /// color and HasBadge. None leaves the wrapper as is, and any other value is logged and
        /// also stays empty with no color.
        /// </summary>
        public static BadgeWrapper GetBadge(BadgeType badgeType)
        {
            var badgeWrapper = new BadgeWrapper
            {
                BadgeType = badgeType,
                BadgeTitle = "",
                HasBadge = false
            };

            switch (badgeType)
            {
                case BadgeType.DNB:
                    badgeWrapper.BadgeTitle = TextSourceValueConverter.Instance.GetTranslation("DNB");
                    badgeWrapper.BadgeColor = "#F04C39";
                    badgeWrapper.HasBadge = true;
                    break;
                case BadgeType.Male:
                    badgeWrapper.BadgeTitle = TextSourceValueConverter.Instance.GetTranslation("Male");
                    badgeWrapper.BadgeColor = "#3b4570";
                    badgeWrapper.HasBadge = true;
                    break;
                case BadgeType.Bull:
                    badgeWrapper.BadgeTitle = TextSourceValueConverter.Instance.GetTranslation("EventActionView_Bull");
                    badgeWrapper.BadgeColor = "#3b4570";
                    badgeWrapper.HasBadge = true;
                    break;
                case BadgeType.None:
                    break;
                default:
                    _logService.LogInfoAndBreak($"Missing Badge for Badge Type  {badgeType}");
                    break;
            }

            return badgeWrapper;
        }

        public static string GetLactationStatus(string status)
        {
            // The out value produced by TextHelper decides which icon the enum overload returns.
            TextHelper.GetEnumFromString(status, out LactationStatuses lactationStatus);

            return GetLactationStatus(lactationStatus);
        }

        /// <summary>
        /// Returns an icon resource name, or an empty string for None and for unmapped statuses
        /// (the latter are logged). Heifer states other than plain Heifer share icons with the
        /// matching cow states.
        /// </summary>
        public static string GetLactationStatus(LactationStatuses status)
        {
            var icon = "";
            switch (status)
            {
                case LactationStatuses.Heifer:
                    // The farm mode is read from the login service on every call: Dairy gets
                    // "status_heifer", and any other mode gets the beef icon.
                    icon = Mvx.IoCProvider.Resolve<ILoginService>().FarmModePlan == FarmMode.Dairy ? "status_heifer" : "status_heifer_beef";
                    break;
                case LactationStatuses.HeiferFinishing:
                    icon = "status_heifer_beef";
                    break;
                case LactationStatuses.HeiferReady:
                case LactationStatuses.Ready:
                    icon = "status_ready";
                    break;
                case LactationStatuses.HeiferInseminated:
                case LactationStatuses.Inseminated:
                    icon = "status_inseminated";
                    break;
                case LactationStatuses.HeiferOpen:
                case LactationStatuses.Open:
                    icon = "status_open";
                    break;
                case LactationStatuses.HeiferPregnant:
                case LactationStatuses.Pregnant:
                    icon = "status_pregnant";
                    break;
                case LactationStatuses.Dry:
                    icon = "status_dry";
                    break;
                case LactationStatuses.Fresh:
                    icon = "status_fresh";
                    break;
                case LactationStatuses.Calf:
                    icon = "status_calf";
                    break;
                case LactationStatuses.BullCalf:
                    icon = "status_calf";
                    break;
                case LactationStatuses.BullCalfFinishing:
                    icon = "status_bull_calf_finish";
                    break;
                case LactationStatuses.Steer:
                    icon = "status_steer";
                    break;
                case LactationStatuses.None:
                    break;
                default:
                    _logService.LogInfoAndBreak($"Missing Status Icon for Lactation Statuses {status}");
                    break;
            }

            return icon;
        }

        /// <summary>
        /// Enum.TryParse is case-sensitive here and also accepts numeric strings. For example,
        /// "Health" gives ("health", "#F04C39"). A name that does not parse returns two empty
        /// strings silently, while a parsed but unmapped type is logged first.
        /// </summary>
        public static (string Icon, string TileColor) GetThemesByReportName(string sortingReasonValue)
        {
            if (Enum.TryParse(sortingReasonValue, out SortingReportType reportType))
            {
                switch (reportType)
                {
                    case SortingReportType.AnimalsInHeat:
                        return ("breeding", "#B3C235");
                    case SortingReportType.AnestrusCows:
                        return ("heat", "#B3C235");
                    case SortingReportType.IrregularHeats:
                        return ("health", "#B3C235");
                    case SortingReportType.SuspectedForAbortion:
                        return ("abortion", "#B3C235");
                    case SortingReportType.Health:
                        return ("health", "#F04C39");
                    case SortingReportType.AnimalDistress:
                        return ("distress", "#F04C39");
                    case SortingReportType.AnimalsToInspect:
                        return ("health", "#F04C39");
                    case SortingReportType.TagMaintenanceCalls:
                        return ("maintenance", "#1999D6");
                    case SortingReportType.PregnancyProbability:
                        return ("preg_check", "#1999D6");
                    case SortingReportType.Manual:
                        return ("cow", "#178B82");
                    
                    default:
                        _logService.LogInfoAndBreak("Missing Icon For Sorting Reason  " + sortingReasonValue);
                        break;
                }
            }

            return (string.Empty, string.Empty);
        }

        /// <summary>
        /// Returns a background hex color per sorted status. Unmapped statuses are logged and give
        /// an empty string.
        /// </summary>
        public static string GetAnimalItemColor(AnimalSortedStatus animalSortedStatus)
        {
            switch (animalSortedStatus)
            {
                case AnimalSortedStatus.Sorted:
                    return "#D0E8E6";
                case AnimalSortedStatus.NotSorted:
                    return "#EBEAEB";
                case AnimalSortedStatus.Uncertain:
                    return "#f2d3a8";
                default:
                    _logService.LogInfoAndBreak($"Missing AnimalSortedStatus Color {animalSortedStatus}");
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Counts whole years, adding the last year only once the end date has reached the
        /// anniversary month and day. Example: start on 15 March, end on 14 March three years
        /// later: 3 - 1 = 2, the day is not reached, so the result is 2. Ending on 15 March gives
        /// 3. End dates before start give zero or negative values.
        /// </summary>
        public static int GetYears(DateTime start, DateTime end)
        {
            var years = end.Year - start.Year - 1;
            var month = end.Month > start.Month || (end.Month == start.Month && end.Day >= start.Day) ? 1 : 0;

            return years + month;
        }

        /// <summary>
        /// Uses the largest unit that applies: years when GetYears is positive, otherwise days,
        /// hours, minutes or seconds. Example: 1 day 5 hours ago gives "1" + Days_Short + " 5" +
        /// Hours_Short. Exactly one day appends hours, and an hour count appends minutes.
        /// </summary>
        public static string GetCalcDateReport(DateTime calaDate)
        {
            var txt = string.Empty;

            TimeSpan span = DateTime.Now - calaDate;

            var years = GetYears(calaDate, DateTime.Now);
            if (years > 0)
            {
                txt += years.ToString();
                txt += TextSourceValueConverter.Instance.GetTranslation("Years_Short");
            }
            else if (span.Days > 1)
            {
                txt += span.Days.ToString();
                txt += TextSourceValueConverter.Instance.GetTranslation("Days_Short");
            }
            else if (span.Days == 1)
            {
                txt += span.Days.ToString();
                txt += TextSourceValueConverter.Instance.GetTranslation("Days_Short");

                if (span.Hours > 0)
                {
                    txt += " " + span.Hours.ToString();
                    txt += TextSourceValueConverter.Instance.GetTranslation("Hours_Short");
                }
            }
            else if (span.Hours > 0)
            {
                txt += span.Hours.ToString(); ;
                txt += TextSourceValueConverter.Instance.GetTranslation("Hours_Short");

                if (span.Minutes > 0)
                {
                    txt += " " + span.Minutes.ToString();
                    txt += TextSourceValueConverter.Instance.GetTranslation("Minutes_Short");
                }
            }
            else if (span.Minutes > 0)
            {
                txt += " " + span.Minutes.ToString();
                txt += TextSourceValueConverter.Instance.GetTranslation("Minutes_Long");
            }
            else if (span.Seconds > 0)
            {
                txt += " " + span.Seconds.ToString();
                txt += TextSourceValueConverter.Instance.GetTranslation("Seconds_Long");
            }

            return txt;
        }

        /// <summary>
        /// Shows days if there are any, else hours, else minutes. Since span.Minutes is zero or
        /// more for any past time, 30 seconds ago shows as 0 minutes.
        /// </summary>
        public static string GetCalcDateDashboard(DateTime calaDate, bool showLatest, bool showAgo)
        {
            var val = 0;
            var valTranslate = "";
            string translateString;

            TimeSpan span = DateTime.Now - calaDate;

            if (span.Days > 0)
            {
                val = span.Days;
                valTranslate = "Alarts_Days";
            }
            else if (span.Hours > 0)
            {
                val = span.Hours;
                valTranslate = "Alarts_Hour";
            }
            else if (span.Minutes >= 0)
            {
                val = span.Minutes;
                valTranslate = "Alarts_Minuts";
            }
            else if (span.Seconds >= 0)
            {
                val = span.Seconds;
                valTranslate = "Alarts_Seconds";
            }

            // Only showLatest and showAgo together add the "latest" prefix; showLatest alone
            // produces the plain form. Both plain forms begin with a space.
            if (showLatest & showAgo)
            {
                translateString = TextSourceValueConverter.Instance.GetTranslation("Alarts_latest") + " :"
                    + $" {val}" + " " + TextSourceValueConverter.Instance.GetTranslation(valTranslate) + " "
                    + TextSourceValueConverter.Instance.GetTranslation("Alarts_Ago");
            }
            else if (showAgo)
            {
                translateString = $" {val}" + " " + TextSourceValueConverter.Instance.GetTranslation(valTranslate) + " "
                    + TextSourceValueConverter.Instance.GetTranslation("Alarts_Ago");
            }
            else
            {
                translateString = $" {val}" + " " + TextSourceValueConverter.Instance.GetTranslation(valTranslate);
            }

            return translateString;
        }

        /// <summary>
        /// Converts a count of minutes before now into a time and formats it with
        /// GetCalcDateDashboard. Minutes are truncated to an int only for the zero check, so 0.7
        /// returns null, and 90 yields val 1 with the hour label.
        /// </summary>
        public static string GetCalaDateFromMinutiesAgo(double minutes, bool showLatest = false ,bool showAgo = false)
        {
            if ((int)minutes == 0)
            {
                return null;
            }

            TimeSpan timeSpan = TimeSpan.FromMinutes(minutes);
            DateTime dateTime = DateTime.Now.Subtract(timeSpan);
            var timeAgo = GetCalcDateDashboard(dateTime,showLatest,showAgo);

            return timeAgo;
        }

        public static List<string> GetHeadersToPrint(ReportRowViewModel row)
        {
           // Header order follows DisplayCells.Values enumeration order.
           return row.DisplayCells.Values
                                       .Select(c => c.DisplayTitle).ToList();
        }

        /// <summary>
        /// Null and unlisted values keep the default dark color, which is also used for Low. Medium
        /// and PregnancyProbabilityMedium share the same amber.
        /// </summary>
        public static string GetCellColorType(ReportColorType? colorType)
        {
            var color = "#003040";

            if (colorType == null)
            {
                return color;
            }
            else
            {
                switch (colorType.Value)
                {
                    case ReportColorType.High:
                        color = "#A51E22";
                        break;

                    case ReportColorType.Medium:
                        color = "#DF9226";
                        break;

                    case ReportColorType.Low:
                        color = "#003040";
                        break;

                    case ReportColorType.Disabled:
                        color = "#59595C";
                        break;

                    case ReportColorType.PregnancyProbabilityMedium:
                        color = "#DF9226";
                        break;

                    case ReportColorType.PregnancyProbabilityHigh:
                        color = "#819E3D";
                        break;
                }

                return color;
            }
        }

        /// <summary>
        /// Convert.ToInt32 parses strings, rounds doubles to the nearest even integer and turns
        /// null into 0. Bands: 1 or less is red, 2–7 or 24 and above is amber, and 8–23 is green.
        /// For example, 5 gives amber and 12 gives green. A failed conversion is logged and gives
        /// the default dark color.
        /// </summary>
        public static string GetCellColorBreeding(object value)
        {
            try
            {
                var convert = Convert.ToInt32(value);

                if (convert <= 1) return "#E42420";
                if (convert >= 24 || (convert >= 2 & convert <= 7)) return "#DF9226";

                return "#819E3D";
            }
            catch (Exception ex)
            {
                _logService.LogInfoAndBreak($"{ex.Message} -> {ex}");
                return "#003040";
            }
        }

        /// <summary>
        /// Returns the toolbar icon name per key type. Unmapped types are logged and return null.
        /// </summary>
        public static string GetToolbarRightIcon(ReportKeyType reportKeyType)
        {
            switch (reportKeyType)
            {
                case ReportKeyType.Animal:
                    return "cow";
                case ReportKeyType.Tag:
                    return "tag_assign";
                case ReportKeyType.Group:
                    return "group";
                case ReportKeyType.Branch:
                    return "unidentified_animals";
                default:
                    _logService.LogInfoAndBreak($"Missing Toolbar icon, ReportKeyType {reportKeyType}");
                    return null;
            }
        }

        /// <summary>
        /// Only text containing "islocalization" in any letter case is deserialized, and its Value
        /// is then replaced through the overload below. Null text, other text, or a null
        /// deserialization result is wrapped as a new model with the raw text and false.
        /// </summary>
        public static DynamicLocalizationModel GetLocalizationName(string dataModel)
        {
            DynamicLocalizationModel model = null;

            if (dataModel != null && dataModel.ToLower().Contains("islocalization"))
            {
               model = JsonConvert.DeserializeObject<DynamicLocalizationModel>(dataModel);

               if(model != null)
               {
                   model.Value = GetLocalizationName(model);
               }
            }

            return model ?? new DynamicLocalizationModel(dataModel,false);
        }

        /// <summary>
        /// Returns an empty string for a null model and the raw Value when IsLocalization is false.
        /// Otherwise it translates the key "Enum_Branch_" + Value, so every localized name goes
        /// through Branch enum keys.
        /// </summary>
        public static string GetLocalizationName(DynamicLocalizationModel model)
        {
            if (model == null)
            {
                return string.Empty;
            }

            return !model.IsLocalization ? model.Value :
                TextSourceValueConverter.Instance.GetTranslation($"Enum_{typeof(Branch).Name}_" + model.Value);

        }

        /// <summary>
        /// Unlisted categories return null without logging.
        /// </summary>
        public static string GetIconByReportCategory(ReportCategory reportCategory)
        {
            string icon = null;
            switch (reportCategory)
            {
                case ReportCategory.Reproduction:
                    icon = "heat";
                    break;
                case ReportCategory.Maintenance:
                    icon = "maintenance";
                    break;
                case ReportCategory.Health:
                    icon = "health";
                    break;
                case ReportCategory.Group:
                    icon = "group";
                    break;
                case ReportCategory.YoungStock:
                    icon = "young_stock";
                    break;
                case ReportCategory.Finishing:
                    icon = "start_finishing";
                    break;
            }

            return icon;
        }

        /// <summary>
        /// Categories other than Health, Reproduction and Finishing keep the default dark color.
        /// </summary>
        public static string GetIconColorByReportCategory(ReportCategory reportCategory)
        {
            var color = "#053040";

            switch (reportCategory)
            {
                case ReportCategory.Health:
                    color = "#F04C39";
                    break;
                case ReportCategory.Reproduction:
                    color = "#B3C235";
                    break;
                case ReportCategory.Finishing:
                    color = "#643E17";
                    break;
            }

            return color;
        }


        /// <summary>
        /// Unlisted codes stay white.
        /// </summary>
        public static string GetIconColorByKpiColorCode(KpiColorCode code)
        {
            string color = "#FFFFFF";

            switch (code)
            {
                case KpiColorCode.Positive:
                    color = "#819E3D";
                    break;
                case KpiColorCode.Intermediate:
                    color = "#DF9226";
                    break;
                case KpiColorCode.Negative:
                    color = "#F04C39";
                    break;
            }

            return color;
        }
    }
}
