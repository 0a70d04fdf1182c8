/*
 * Describes one report filter: its key, caption, type, condition, and the selected keys and
 * values. Setting FilterSelectedKeys or FilterCondition rebuilds FilterPath through
 * FilterHelper.SetFilterConditionPath. That call uses Key, FilterType and the other value as they
 * stand at that moment, so those should be set first. Assigning FiltersSelected keeps HasValue in
 * step with the list, and ClearCommand empties that list.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Windows.Input;


namespace ObroMex.Core.Models.Filters
{
    public class FilterModel : MvxNotifyPropertyChanged
    {
        public FilterModel()
        {

        }

        /// <summary>
        /// Sets FilterType and Key before FilterSelectedKeys because that setter builds FilterPath
        /// from them. FilterCondition still holds its default value when the path is built.
        /// </summary>
        public FilterModel(string key, string value, bool isDefault)
        {
            FilterType = FilterType.CheckList;
            Key = key;
            FilterSelectedKeys = value;
            FiltersSelected = new List<string> { value};
            this.IsDefault = isDefault;
        }
        /// <summary>
        /// IsDefault is true exactly when no translation is given, e.g. a null or empty
        /// valueTranslation. The translation is then stored as the display value.
        /// </summary>
        public FilterModel(string key, string value, string valueTranslation) : this(key, value, string.IsNullOrEmpty(valueTranslation))
        {
            FilterSelectedValues = valueTranslation;
        }

        /// <summary>
        /// Assigns the source's list and FilterValues references, so the clone and the source share
        /// the same FiltersSelected list object.
        /// </summary>
        public FilterModel(FilterModel cloneObj)
        {
            IsDefault = cloneObj.IsDefault;
            Key = cloneObj.Key;
            Caption = cloneObj.Caption;
            FilterType = cloneObj.FilterType;
            HasValue = cloneObj.HasValue;
            FiltersSelected = cloneObj.FiltersSelected;
            FilterSelectedKeys = cloneObj.FilterSelectedKeys;
            FilterSelectedValues = cloneObj.FilterSelectedValues;
            FilterValues = cloneObj.FilterValues;
            FilterCondition = cloneObj.FilterCondition;
            // Takes the source path directly, overwriting the path that the two setters above just
            // rebuilt.
            FilterPath = cloneObj.FilterPath;
        }

        public bool IsDefault { get; set; }
        public string Key { get; set; }

        public string Caption { get; set; }
        public RunReportFilterValuesModel FilterValues { get; set; }
        public FilterType FilterType { get; set; }
        public string FilterPath { get; private set; }

        #region Fields

        private bool _hasValue;
        public bool HasValue
        {
            get => _hasValue;
            set => SetProperty(ref _hasValue, value);
        }

        private List<string> _filtersSelected;
        public List<string> FiltersSelected
        {
            get => _filtersSelected;
            set
            {
                _filtersSelected = value;
                // An empty list, as assigned by ClearCommand, sets HasValue to false.
                HasValue = _filtersSelected.IsNotNullOrEmpty();
            }
        }

        private string _filterSelectedKeys;
        public string FilterSelectedKeys
        {
            get => _filterSelectedKeys;
            set
            {
                _filterSelectedKeys = value;
                FilterPath = FilterHelper.SetFilterConditionPath(Key, FilterSelectedKeys, FilterType, FilterCondition);
            }
        }

        private string _filterSelectedValues;
        public string FilterSelectedValues
        {
            get => _filterSelectedValues;
            set => SetProperty(ref _filterSelectedValues, value);
        }

        private Enums.FilterCondition _filterCondition;
        public Enums.FilterCondition FilterCondition
        {
            get => _filterCondition;
            set
            {
                _filterCondition = value;
                FilterPath = FilterHelper.SetFilterConditionPath(Key, FilterSelectedKeys, FilterType, FilterCondition);
            }
        }

        #endregion


        #region Commands

        private MvxCommand _clearCommand;
        /// <summary>
        /// Built once on first read. It assigns a new empty list instead of clearing the old one,
        /// so a list shared with a clone is left as it was.
        /// </summary>
        public ICommand ClearCommand => _clearCommand = _clearCommand ?? new MvxCommand(() =>
        {
            FiltersSelected = new List<string>();
        });


        #endregion

    }
}
