using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports.Enums;

namespace ObroMex.Core.ViewModels.Setup.Filters.FilterDailogs
{
    /// <summary>
    /// Implemented from <see cref="BaseFilterDailogViewModel"/> to enable displaying numeric query options in filter dailog.
    /// </summary>
    public class FilterDailogNumericViewModel : BaseFilterDailogViewModel
    {
        /// <summary>
        /// Overridden from base class, indicates that this ViewModel to to number.
        /// </summary>
        /// <returns>Numeric filter type.</returns>
        public override FilterType PropertyType => FilterType.Numeric;

        private List<SelectItemModel<FilterCondition>> _filterConditionItemsSource;
        private SelectItemModel<FilterCondition> _filterConditionSelectedItem;
        /// <summary>
        /// Determines query conditions options.
        /// </summary>
        public List<SelectItemModel<FilterCondition>> FilterConditionItemsSource
        {
            get => _filterConditionItemsSource;
            set => SetProperty(ref _filterConditionItemsSource, value, nameof(FilterConditionItemsSource));
        }

        /// <summary>
        /// Determines selected query condition.
        /// </summary>
        public SelectItemModel<FilterCondition> FilterConditionSelectedItem
        {
            get => _filterConditionSelectedItem;
            set
            {
                SetProperty(ref _filterConditionSelectedItem, value, nameof(FilterConditionSelectedItem));
                // As in the date dialog, a null selected item would throw here because Model is
                // read directly.
                HasCondition = _filterConditionSelectedItem.Model != FilterCondition.None;
                FilterCondition = _filterConditionSelectedItem.Model;

                if (HasCondition)
                {
                    HasTwoValues = _filterConditionSelectedItem.Model == FilterCondition.Between
                        || _filterConditionSelectedItem.Model == FilterCondition.NotBetween;
                }
                else
                {
                    HasTwoValues = false;
                    // With no condition, FirstValue is cleared. Any condition other than Between
                    // or NotBetween clears SecondValue below.
                    FirstValue = string.Empty;
                }

                if(!HasTwoValues)
                {
                    SecondValue = string.Empty;
                }
            }
        }

        private string _firstValue;
        /// <summary>
        /// Determines first number.
        /// </summary>
        public string FirstValue
        {
            get => _firstValue;
            set => SetProperty(ref _firstValue, value, nameof(FirstValue));
        }

        private string _secondValue;
        /// <summary>
        /// Determines second number.
        /// </summary>
        public string SecondValue
        {
            get => _secondValue;
            set => SetProperty(ref _secondValue, value, nameof(SecondValue));
        }

        /// <summary>
        /// This constructor called by dependency injection framework at runtime. Should never be called from source code.
        /// </summary>
        public FilterDailogNumericViewModel()
        {
            var filterConditionType = typeof(FilterCondition);
            var filteredValues = Enum.GetValues(filterConditionType).Cast<FilterCondition>().ToList();
            // None is not offered as a choice, so the initial selection is null when
            // FilterCondition is None.
            filteredValues.Remove(FilterCondition.None);
            FilterConditionItemsSource = SearchHelper.GetSelectItemsSource(filteredValues, s => TextSource[$"Enums_{filterConditionType.Name}_{s}"]);
            FilterConditionSelectedItem = FilterConditionItemsSource.FirstOrDefault(f => f.Model == FilterCondition);
        }

        /// <summary>
        /// It collects <see cref="OverLayerElementBase.DisplayKey"/> and <see cref="OverLayerElementBase.DisplayValue"/> and <see cref="OverLayerElementBase.SelectedKeys"/>
        /// and finally saves them in base class.
        /// </summary>
        public override void OnSave()
        {
            var key = new StringBuilder();
            var value = new StringBuilder();
            var tempKeys = new List<string>();

            // Values are added without any number check or empty check, so an empty FirstValue
            // still produces the key "''".
            if (HasCondition)
            {
                tempKeys.Add(FirstValue);
                if (HasTwoValues)
                {
                    tempKeys.Add(SecondValue);
                }

                value.Append(FilterConditionSelectedItem.Caption);
                for (var q = 0; q < tempKeys.Count; q++)
                {
                    // Each key is wrapped in single quotes and the keys are joined by ",". For
                    // example, 5 and 10 give "'5','10'" and the display text "Caption 5,10".
                    key.Append("'" + tempKeys[q] + "'");
                    value.Append(" " + tempKeys[q]);
                    if (q < tempKeys.Count - 1)
                    {
                        key.Append(",");
                        value.Append(",");
                    }
                }
            }

            // SelectedKeys keeps the raw strings without quotes, unlike DisplayKey.
            SelectedKeys = tempKeys;
            DisplayKey = key.ToString();
            DisplayValue = value.ToString();
            base.OnSave();
        }
    }
}
