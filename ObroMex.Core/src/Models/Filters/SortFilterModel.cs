/*
 * Holds the sort and filter state of one report view for bindings. BuildOptions turns report
 * columns into SortModel and FilterModel lists, picks a starting sort and carries over the
 * selections of a current filter; ClearOptions undoes this either softly or fully. Selecting a
 * sort sets SortImgPath and HasSort, and HasSort or HasFilter each recompute HasSortOrFilter,
 * which passes the value to the ButtonState callback. GetHasFilter is the only member here that
 * refreshes HasFilter and FilterSelectedCount. SortText, SortTextForSaveModel and FilterText
 * render the current choices as strings.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Reports;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObroMex.Core.Models.Filters
{
    public class SortFilterModel : MvxNotifyPropertyChanged
    {
        private SortModel _sortOptionSelected;
        private int _filterSelectedCount;
        private bool _isVisible;
        private bool _hasSort;
        private bool _hasFilter;
        private bool _hasSortOrFilter;
        private bool _enableSort;
        private bool _enableFilter;
        /// <summary>
        /// This starts empty, the same value SortOptionSelected assigns when no sort is chosen.
        /// </summary>
        private string _sortImgPath = "";

        public SortFilterModel()
        {
            SortOptions = new List<SortModel>();
            FilterOptions = new List<FilterModel>();
        }

        /// <summary>
        /// This becomes true after BuildOptions runs and goes false again only after ClearOptions
        /// with hardRest set.
        /// </summary>
        public bool IsInitialized { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// This receives each value assigned to HasSortOrFilter, before that property's change is
        /// raised; a null callback is skipped.
        /// </summary>
        public Action<bool> ButtonState { get; set; }

        public List<SortModel> SortOptions { get; set; }

        public List<FilterModel> FilterOptions { get; set; }

        /// <summary>
        /// These are the filters whose HasValue is true, rebuilt as a new list on every read; the
        /// result is empty rather than null when FilterOptions is null.
        /// </summary>
        public List<FilterModel> FilterOptionsSeleceted => FilterOptions?.Where(f => f.HasValue).ToList() ?? new List<FilterModel>();

        /// <summary>
        /// This is true when any selected filter is flagged IsDefault; default filters that are not
        /// selected do not count.
        /// </summary>
        public bool HasFilterDefualt => FilterOptionsSeleceted.Any(f => f.IsDefault);

        public SortModel SortOptionSelected
        {
            get => _sortOptionSelected;

            set
            {
                // The backing field is stored first so SortText, read below, sees the new choice.
                // An ascending sort shows trend_increase, a descending one trend_decrease, and no
                // sort clears the icon.
                SetProperty(ref _sortOptionSelected, value);
                if (_sortOptionSelected != null)
                {
                    SortImgPath = _sortOptionSelected.IsAscending ? "trend_increase" : "trend_decrease";
                }
                else
                {
                    SortImgPath = string.Empty;
                }

                // HasSort follows whether SortText is non-empty, so an ascending option with a
                // null or empty Key leaves HasSort false; assigning it also recomputes
                // HasSortOrFilter and invokes ButtonState.
                HasSort = !string.IsNullOrEmpty(SortText);
            }
        }

        public string FilterText
        {
            get
            {
                // This joins the FilterPath of every selected filter, default ones included, with
                // " And ": paths a and b give "a And b", and no selection gives an empty string.
                var isFilters = FilterOptionsSeleceted?.Select(x => x.FilterPath) ?.ToList();
                if (!isFilters.IsNotNullOrEmpty())
                {
                    return string.Empty;
                }

                return string.Join(" And ", isFilters);
            }
        }

        public string SortText
        {
            get
            {
                // DescendingPath adds "-" only for descending sorts, so key Age gives "Age"
                // ascending and "-Age" descending; no selection gives an empty string.
                string sortText = string.Empty;
                if (_sortOptionSelected != null)
                {
                    sortText = _sortOptionSelected.DescendingPath + _sortOptionSelected.Key;
                }

                return sortText;
            }
        }

        public string SortTextForSaveModel
        {
            get
            {
                string sortText = string.Empty;
                if (_sortOptionSelected != null)
                {
                    // Unlike SortText, the direction is always explicit: key Age gives "+Age"
                    // ascending and "-Age" descending.
                    sortText = (_sortOptionSelected.IsAscending ? "+" : "-") + _sortOptionSelected.Key;
                }

                return sortText;
            }
        }

        public int FilterSelectedCount
        {
            get => _filterSelectedCount;
            set => SetProperty(ref _filterSelectedCount, value);
        }

        public string SortImgPath
        {
            get => _sortImgPath;
            set => SetProperty(ref _sortImgPath, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public bool HasSort
        {
            get => _hasSort;
            set
            {
                SetProperty(ref _hasSort, value);
                // The combined flag is recomputed from both backing fields after this one is
                // stored, so it reflects the new value.
                HasSortOrFilter = _hasFilter || _hasSort;
            }

        }

        public bool HasFilter
        {
            get => _hasFilter;
            set
            {
                SetProperty(ref _hasFilter, value);
                // This is the same recomputation as in HasSort, so either flag alone turns
                // HasSortOrFilter on.
                HasSortOrFilter = _hasFilter || _hasSort;
            }
        }

        public bool HasSortOrFilter
        {
            get => _hasSortOrFilter;
            set
            {
                // ButtonState runs on every assignment, including ones that leave the value
                // unchanged, and before the property change is raised.
                ButtonState?.Invoke(value);
                SetProperty(ref _hasSortOrFilter, value);
            }
        }

        public bool EnableSort
        {
            get => _enableSort;
            // EnableSortOrFilter and ShowSortFilterSepertor have no backing fields, so their
            // change notifications are raised here, only when EnableSort actually changes.
            set => SetProperty(ref _enableSort, value, () =>
            {
                RaisePropertyChanged(() => EnableSortOrFilter);
                RaisePropertyChanged(() => ShowSortFilterSepertor);
            });
        }

        public bool EnableFilter
        {
            get => _enableFilter;
            set => SetProperty(ref _enableFilter, value, () =>
            {
                RaisePropertyChanged(() => EnableSortOrFilter);
                RaisePropertyChanged(() => ShowSortFilterSepertor);
            });
        }


        /// <summary>
        /// Either list being enabled enables the combined control; the separator shows only when
        /// both are enabled.
        /// </summary>
        public bool EnableSortOrFilter => _enableSort || _enableFilter;

        public bool ShowSortFilterSepertor => _enableSort && _enableFilter;

        /// <summary>
        /// This counts selected filters that are not IsDefault: with three selected, one of them
        /// default, FilterSelectedCount becomes 2 and HasFilter true. Setting HasFilter also
        /// refreshes HasSortOrFilter and ButtonState, so a view with only default filters reports
        /// no filter.
        /// </summary>
        public bool GetHasFilter()
        {
            var isFilters = FilterOptionsSeleceted?.Where(f => !f.IsDefault).Select(x => x.FilterPath)?.ToList();
            HasFilter = isFilters.IsNotNullOrEmpty();

            FilterSelectedCount = isFilters?.Count ?? 0;
            return HasFilter;
        }

        /// <summary>
        /// Sort options are built before filter options from the same columns. When columns fails
        /// the IsNotNullOrEmpty check, both lists keep what they held, yet EnableSort, EnableFilter
        /// and IsInitialized are still set. filterValues must be non-null whenever any column has
        /// IsFilterEnable, because FirstOrDefault is called on it.
        /// </summary>
        public void BuildOptions(List<ReportColumnModel> columns, FilterModel currentFilter, bool isDefaultSort, List<RunReportFilterValuesModel> filterValues)
        {
            if (columns.IsNotNullOrEmpty())
            {
                BuildSortOptions(columns, currentFilter, isDefaultSort);
                BuildFilterOptions(columns, filterValues, currentFilter);
            }
            EnableSort = SortOptions.IsNotNullOrEmpty();
            EnableFilter = FilterOptions.IsNotNullOrEmpty();
            IsInitialized = true;
        }

        /// <summary>
        /// This always drops the selected sort, which turns HasSort off and invokes ButtonState,
        /// and it hides the view. A hard reset empties both lists and leaves IsInitialized false
        /// until BuildOptions runs again. A soft reset keeps the lists and resets FiltersSelected
        /// only on non-default filters. HasFilter and FilterSelectedCount keep their values until
        /// GetHasFilter runs.
        /// </summary>
        public void ClearOptions(bool hardRest = false)
        {
            SortOptionSelected = null;
            if (hardRest)
            {
                FilterOptions.Clear();
                SortOptions.Clear();
                IsInitialized = false;
            }
            else
            {
                foreach (var filterItem in FilterOptions.Where(f => !f.IsDefault))
                {
                    filterItem.FiltersSelected = new List<string>();
                }
            }
            IsVisible = false;
        }

        private void BuildSortOptions(List<ReportColumnModel> columns, FilterModel currentFilter, bool isDefaultSort)
        {
            // The localization service is resolved once per build; TextSource is indexed by the
            // column Name, while the option Key comes from the column Key.
            var localization = AppServices.GetIocDependcy<ILocalizationService>();
            SortOptions = columns.Where(c => c.IsSortingEnable)
                .Select(s =>
                {
                    // Only a Sorting.Type of exactly "ASC" counts as ascending; a null Sorting,
                    // "asc" or any other text gives a descending option, and a null Sorting also
                    // leaves SortOrder null.
                    var sortModel = new SortModel
                    {
                        Key = s.Key,
                        Caption = localization.TextSource[s.Name],
                        IsAscending = (s.Sorting?.Type == "ASC"),
                        SortOrder = s.Sorting?.Order
                    };
                    // IsDefault is taken from the current filter when its key matches this column.
                    if (currentFilter != null && currentFilter.Key == s.Key)
                    {
                        sortModel.IsDefault = currentFilter.IsDefault;
                    }
                    return sortModel;
                }).OrderByDescending(s => s.SortOrder).ToList();

            // Without a default sort, the option with the highest SortOrder is selected, or none
            // if no column has an order. With a default sort, SortOptionSelected is left as it
            // was, possibly an option object from an earlier build.
            if (!isDefaultSort)
            {
                SortOptionSelected = SortOptions.FirstOrDefault(s => s.SortOrder.HasValue);
            }
        }

        private void BuildFilterOptions(List<ReportColumnModel> columns, List<RunReportFilterValuesModel> filterValues, FilterModel currentFilter)
        {
            var localization = AppServices.GetIocDependcy<ILocalizationService>();
            FilterOptions = columns.Where(c => c.IsFilterEnable)
                .Select(c =>
                {
                    var filterModel = new FilterModel
                    {
                        Key = c.Key,
                        Caption = localization.TextSource[c.Name],
                        FilterType = c.FilterType,
                        FilterValues = filterValues.FirstOrDefault(m => m.CalculationName == c.Key)
                    };
                    // The current filter's default flag and selections are carried onto the
                    // rebuilt option with the same key, so a rebuild keeps the current selection.
                    if (currentFilter != null && currentFilter.Key == c.Key)
                    {
                        filterModel.IsDefault = currentFilter.IsDefault;
                        filterModel.FilterSelectedKeys = currentFilter.FilterSelectedKeys;
                        filterModel.FilterSelectedValues = currentFilter.FilterSelectedValues;
                        filterModel.FiltersSelected = currentFilter.FiltersSelected;
                    }
                    return filterModel;
                }).ToList();

            if (currentFilter != null)
            {
                // A current filter whose key matches no filterable column is passed to AddOrUpdate
                // matched on Key; no option built above can be replaced by it, since this branch
                // runs only when none has that key.
                if (!FilterOptions.Any(f => f.Key == currentFilter.Key))
                {
                    FilterOptions.AddOrUpdate(currentFilter, f => f.Key == currentFilter.Key);
                }
            }
        }
    }
}
