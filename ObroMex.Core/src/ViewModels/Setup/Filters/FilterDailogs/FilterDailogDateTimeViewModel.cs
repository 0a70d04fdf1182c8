using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports.Enums;

namespace ObroMex.Core.ViewModels.Setup.Filters.FilterDailogs
{
    /// <summary>
    /// Implemented from <see cref="BaseFilterDailogViewModel"/> to enable displaying date/datetime query options in filter dailog.
    /// </summary>
    public class FilterDailogDateTimeViewModel : BaseFilterDailogViewModel
    {
        /// <summary>
        /// Overridden from base class, indicates that this ViewModel to to date/datetime.
        /// </summary>
        /// <returns>Date/datetime filter type.</returns>
        public sealed override FilterType PropertyType { get; }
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
                // Setting the selected item to null would throw here, because Model is read
                // without a null check. This matters because the constructor assigns the result of
                // FirstOrDefault.
                HasCondition = _filterConditionSelectedItem.Model != FilterCondition.None;
                FilterCondition = _filterConditionSelectedItem.Model;

                if(HasCondition)
                {
                    // Only Between and NotBetween keep the end value. Every other real condition
                    // clears EndDate and EndTime below.
                    HasTwoValues = _filterConditionSelectedItem.Model == FilterCondition.Between
                        || _filterConditionSelectedItem.Model == FilterCondition.NotBetween;
                }
                else
                {
                    HasTwoValues = false;
                    // These two lines are part of the packed solution for a bug about initial value of dates is displayed incorrectly after emptying them.
                    StartDate = null;
                    StartTime = null;
                }

                if (!HasTwoValues)
                {
                    EndDate = null;
                    EndTime = null;
                }
            }
        }

        private DatePickerDisplayMode _dateTimeMode;
        /// <summary>
        /// Determines date picker mode. ie. to handle time and date, or only day, month and year.
        /// </summary>
        public DatePickerDisplayMode DateTimeMode
        {
            get => _dateTimeMode;
            set => SetProperty(ref _dateTimeMode, value, nameof(DateTimeMode));
        }

        private TimeSpan? _startTime;
        /// <summary>
        /// Determines time range starting hours.
        /// </summary>
        public TimeSpan? StartTime
        {
            get => _startTime;
            set
            {
                SetProperty(ref _startTime, value, nameof(StartTime));
                // Setting a time with no date fills in today's date. That in turn runs the
                // StartDate setter, which does nothing more because the time is already set.
                if(StartDate == null && _startTime != null)
                {
                    // This is a work around for the bug in incorrect binding when reset the time only. So we explicitly set a date as well.
                    StartDate = DateTime.Now.Date;
                }
            }
        }
        private DateTime? _startDate;
        /// <summary>
        /// Determines time range starting date.
        /// </summary>
        public DateTime? StartDate
        {
            get => _startDate;
            set
            {
                SetProperty(ref _startDate, value, nameof(StartDate));
                // Setting a date with no time fills in the current time of day. The order matters:
                // the field is assigned first, so the StartTime setter sees a non-null date and
                // does not recurse.
                if (StartTime == null && _startDate != null)
                {
                    // This is a work around for the bug in incorrect binding when reset the date only. So we explicitly set a time as well.
                    StartTime = DateTime.Now.TimeOfDay;
                }
            }
        }

        private TimeSpan? _endTime;
        /// <summary>
        /// Determines time range ending hours.
        /// </summary>
        public TimeSpan? EndTime
        {
            get => _endTime;
            set
            {
                SetProperty(ref _endTime, value, nameof(EndTime)); 
                // This mirrors StartTime. Setting the end time alone fills EndDate with today's
                // date.
                if (EndDate == null && _endTime != null)
                {
                    // This is a work around for the bug in incorrect binding when reset the time only. So we explicitly set a date as well.
                    EndDate = DateTime.Now.Date;
                }
            }
        }
        private DateTime? _endDate;
        /// <summary>
        /// Determines Time range ending date.
        /// </summary>
        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                SetProperty(ref _endDate, value, nameof(EndDate));
                // This mirrors StartDate. Setting the end date alone fills EndTime with the
                // current time of day.
                if (EndTime == null && _endDate != null)
                {
                    // This is a work around for the bug in incorrect binding when reset the date only. So we explicitly set a time as well.
                    EndTime = DateTime.Now.TimeOfDay;
                }
            }
        }

        /// <summary>
        /// This constructor called by dependency injection framework at runtime. Should never be called from source code.
        /// </summary>
        /// <param name="type">Filter type to filter by, which should be date or datetime.</param>
        public FilterDailogDateTimeViewModel(FilterType type)
        {
            // A wrong type is only logged. Construction continues, and any non-DateTime type falls
            // back to date-only mode.
            if (type != FilterType.Date && type != FilterType.DateTime)
            {
                AppServices.LogService.LogInfoAndBreak("Only date or date time filter type is allowed");
            }
            PropertyType = type;
            DateTimeMode = PropertyType == FilterType.DateTime ? DatePickerDisplayMode.DateAndTime : DatePickerDisplayMode.DateOnly;

            var filterConditionType = typeof(FilterCondition);
            var filteredValues = Enum.GetValues(filterConditionType).Cast<FilterCondition>().ToList();
            // None is left out of the choices, so the user can never pick "no condition". None can
            // only be reached through the FilterCondition value read below.
            filteredValues.Remove(FilterCondition.None);
            FilterConditionItemsSource = SearchHelper.GetSelectItemsSource(filteredValues, s => TextSource[$"Enums_{filterConditionType.Name}_{s}"]);
            // This selects the item matching the current FilterCondition. If None is the current
            // value, FirstOrDefault returns null and the setter above would throw.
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
            var tempKeys = new List<Tuple<string, string>>();

            // The start value is always parsed, even when there is no condition. With no condition
            // the start fields have already been cleared, so no key is produced.
            ParseDateTimeAndAddFilterKey(StartDate, StartTime, tempKeys, true);
            if (HasTwoValues)
            {
                // The end key is added only when EndDate is set. A Between filter with only a
                // start date therefore yields a single key.
                if (EndDate != null)
                {
                    ParseDateTimeAndAddFilterKey(EndDate, EndTime, tempKeys, false);
                }
            }

            // With no keys, the caption is left out as well, so DisplayKey and DisplayValue stay
            // empty.
            if (tempKeys.IsNotNullOrEmpty())
            {
                value.Append(FilterConditionSelectedItem.Caption);

                for (var q = 0; q < tempKeys.Count; q++)
                {
                    // Keys are joined with "," and display text with " - ". For example, a start
                    // and end give the key "a,b" and the text "Caption 01/02/2024 - 03/02/2024".
                    key.Append((tempKeys[q].Item1 ?? ""));
                    value.Append(" " + tempKeys[q].Item2);
                    if (q < tempKeys.Count - 1)
                    {
                        key.Append(",");
                        value.Append(" - ");
                    }
                }
            }

            
            SelectedKeys = tempKeys.Select(i => i.Item1).ToList();
            DisplayKey = key.ToString();
            DisplayValue = value.ToString();
            base.OnSave();
        }

        private void ParseDateTimeAndAddFilterKey(DateTime? date, TimeSpan? time, List<Tuple<string, string>> tempSelectedKeys, bool isStartDate)
        {
            if (date != null)
            {
                // In date-only mode the time part is ignored. In date-and-time mode seconds are
                // dropped and only hours and minutes are kept.
                if (DateTimeMode == DatePickerDisplayMode.DateAndTime && time != null)
                {
                    date = date.Value.Add(new TimeSpan(time.Value.Hours, time.Value.Minutes, 0));
                }

                // The start key is shifted one minute earlier, while the end key uses the exact
                // value. For example, a start of 10:00 is sent as the epoch value of 09:59 local
                // time.
                var dateLongKey = isStartDate ? 
                    EpochDateTimeConverter.ConvertDateTimeToUnixTime(date.Value.AddMinutes(-1), false, DateTimeKind.Local) 
                    : EpochDateTimeConverter.ConvertDateTimeToUnixTime(date.Value, false, DateTimeKind.Local);
                // A null conversion result drops this bound silently, and no key or display text
                // is added for it.
                if (dateLongKey != null)
                {
                    var dateValue = AppServices.DateTimeProvider.GetDateTimeFormatted(date.Value,
                        DateTimeMode == DatePickerDisplayMode.DateAndTime ? "dd/MM/yyyy HH:mm" : "dd/MM/yyyy");
                    tempSelectedKeys.Add(new Tuple<string, string>(dateLongKey.Value.ToString(), dateValue));
                }
            }
        }
    }
}
