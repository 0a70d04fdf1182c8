/*
 * Builds filter expression strings and check-list items for report filters. SetFilterConditionPath
 * joins a field key and its value text with an operator token, which is chosen first by filter
 * type and then by condition. GetTranslateKeyFilter turns a raw value into a translation key
 * according to the calculation that produced it, and BuildFilterCheckList uses that key to give a
 * check-list item a localized title when asked to. All members are static and share no state.
 */
using System;
using static ObroMex.Core.Converters.StaticConverters;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Filters;
using ObroMex.Core.Models.Reports.Enums;

namespace ObroMex.Core.Helpers
{
    public class FilterHelper
    {
        /// <summary>
        /// Both key and keys must be non-empty, otherwise null is returned. The value text in keys
        /// is inserted as is, so the caller supplies any separators or quoting.
        /// </summary>
        public static string SetFilterConditionPath(string key, string keys, FilterType filterType, FilterCondition filterCondition)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(keys))
            {
                return null;
            }

            // Check-list and search types take priority over filterCondition: a Search filter with
            // condition NotEqual still produces "Eq". Example: key "Group", keys "1,2", CheckList
            // gives "Group In (1,2)".
            if (filterType == FilterType.CheckList)
            {
                return key + " In (" + keys + ")";
            }

            if (filterType == FilterType.Search)
            {
                return key + " Eq " + keys;
            }

            // Range conditions wrap keys in parentheses, with "IRn" for Between and "ORn" for
            // NotBetween. Conditions not listed here return null, the same as empty input.
            switch (filterCondition)
            {
                case FilterCondition.Equal:
                    return key + " Eq " + keys;
                case FilterCondition.NotEqual:
                    return key + " Ne " + keys;
                case FilterCondition.GreaterThan:
                    return key + " Gt " + keys;
                case FilterCondition.LessThan:
                    return key + " Lt " + keys;
                case FilterCondition.Between:
                    return key + " IRn (" + keys + ")";
                case FilterCondition.NotBetween:
                    return key + " ORn (" + keys + ")";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns an empty key when either argument is empty.
        /// </summary>
        public static string GetTranslateKeyFilter(string itemValue ,string calculationName)
        {
            var key = string.Empty;
            if (!string.IsNullOrEmpty(itemValue) && !string.IsNullOrEmpty(calculationName))
            {
                // Most calculations pass the value through unchanged. Branch and lactation-status
                // calculations prefix "Enum_<enum type name>_", so "LactationStatusCalculation"
                // with "Dry" gives "Enum_LactationStatuses_Dry".
                switch (calculationName)
                {
                    case "PregnancyProbabilityCalculation":
                        key = itemValue ?? "";
                        break;
                    case "ActivityRoutineRankingCalculation":
                        key = itemValue ?? "";
                        break;
                    case "GroupBranchCalculation":
                        key = $"Enum_{typeof(Branch).Name}_" + itemValue;
                        break;
                    case "LactationStatusCalculation":
                        key = $"Enum_{typeof(LactationStatuses).Name}_" + itemValue;
                        break;
                    case "RuminationRoutineRankingCalculation":
                    case "SuspectedForAbortionCalculation":
                    case "MaintenanceCallsRecommendedActionCalculation":
                    case "MaintenanceCallsIssueIDCalculation":
                        key = itemValue ?? "";
                        break;
                    default:
                        // An unknown calculation name is logged through the log service resolved
                        // from the IoC container, and the key stays empty.
                        MvvmCross.Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak("Missing calculationName " + calculationName);
                        break;
                }
            }

            return key;
        }

        /// <summary>
        /// When isLocalization is true, the title is the translation of GetTranslateKeyFilter's
        /// key, and calculationName is used only on that path. Otherwise the raw value is shown.
        /// </summary>
        public static FilterCheckListItem BuildFilterCheckList(string key, string value,bool isLocalization,
                                                               string calculationName,bool isSelected,
                                                               bool isDefualt, Action<FilterCheckListItem> onSelectDelegate)
        {
            return new FilterCheckListItem
            {
                Key = key,
                Title = isLocalization ? TextSourceConverter.GetTranslation(GetTranslateKeyFilter(value,calculationName)) : value,
                IsSelected = isSelected,
                IsDefualt = isDefualt,
                OnSelectDelegate = onSelectDelegate
            };
        }

    }
}
