/*
 * Turns one report cell's raw value into display text for a bound view. A caller sets Data,
 * ColumnType, ColumnNameKey and MobileMetaType, then calls SetData. SetData translates the column
 * title and formats the value by column type: numbers are rounded, booleans become Yes/No, epoch
 * seconds become date strings and keys are translated. The mobile meta type then adds a trend
 * icon, a percent suffix or a duration form. SetProperty raises change notifications, so views
 * refresh when SetData writes DisplayTitle and DisplayValue.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports.Enums;
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;

namespace ObroMex.Core.Models.Reports
{
    public class ReportCellDataContext : MvxNotifyPropertyChanged
    {
        #region Fields

        private float _width;
        private KeyValuePair<string, object> _data;
        private ReportType _reportDisplayType;
        private ReportColumnType _columnType;
        private MobileColumnMetaType? _mobileMetaType;
        private string _displayTitle;
        private string _displayValue;

        #endregion
        #region Props

        public float Width
        {
            get { return _width; }
            set { SetProperty(ref _width, value); }
        }

        /// <summary>
        /// Only the Value part is read when formatting; this class never uses the key.
        /// </summary>
        public KeyValuePair<string, object> Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }

        public ReportType ReportDisplayType
        {
            get { return _reportDisplayType; }
            set { SetProperty(ref _reportDisplayType, value); }
        }

        public ReportColumnType ColumnType
        {
            get { return _columnType; }
            set { SetProperty(ref _columnType, value); }
        }

        public MobileColumnMetaType? MobileMetaType
        {
            get { return _mobileMetaType; }
            set { SetProperty(ref _mobileMetaType, value); }
        }

        public string DisplayTitle
        {
            get { return _displayTitle; }
            set { SetProperty(ref _displayTitle, value); }
        }

        public string DisplayValue
        {
            get { return _displayValue; }
            set { SetProperty(ref _displayValue, value); }
        }

        public string ColorName { get; set; }

        public string ColumnNameKey { get; set; }

        public string ColumnKey { get; set; }

        public bool RowColor { get; set; }

        /// <summary>
        /// Written only by the Trend meta handling during SetData.
        /// </summary>
        public string IconName { get; set; }

        #endregion


        /// <summary>
        /// Call this only after the column and data properties are set. HiddenRef and Action
        /// columns leave DisplayTitle as it was.
        /// </summary>
        public void SetData()
        {
            if (ColumnType != ReportColumnType.HiddenRef && ColumnType != ReportColumnType.Action)
            {
                DisplayTitle = GetTranslation(ColumnNameKey);
            }
            DisplayValue = GetFormattedDisplayValue();
        }

        private string GetFormattedDisplayValue()
        {

            // A null value shows as "-" and skips the meta-type handling below, so no trend icon
            // is set.
            if (_data.Value == null) return "-";

            // Column types with no case below, such as Integer, keep this plain text.
            var res = _data.Value.ToString();

            switch (ColumnType)
            {
                case ReportColumnType.Double:
                    res = ConvertToDouble();
                    break;
                case ReportColumnType.Boolean:
                    res = ConverToBool();
                    break;
                case ReportColumnType.DateTime:
                    // Date-time columns use a fixed "MMM dd, HH:mm" pattern, while Date and Time
                    // use the provider's own formatters.
                    res = ConvertToDateTime(date => Mvx.IoCProvider.Resolve<IDateTimeProvider>().GetDateTimeFormatted(date, "MMM dd, HH:mm"));
                    break;
                case ReportColumnType.Date:
                    res = ConvertToDateTime(Mvx.IoCProvider.Resolve<IDateTimeProvider>().GetDateFormatted);
                    break;
                case ReportColumnType.Time:
                    res = ConvertToDateTime(Mvx.IoCProvider.Resolve<IDateTimeProvider>().GetTimeFormatted);
                    break;
                case ReportColumnType.Localization:
                    res = ConvertToLocalization();
                    break;
                case ReportColumnType.DynamicLocalization:
                    res = ReportHelper.GetLocalizationName(_data.Value?.ToString()).Value;
                    break;
                case ReportColumnType.AnimalsToInspectReasons:
                    res = ConvertToAnimalsToInspect();
                    break;
            }

            // Meta types act on the converted text. Trend leaves the text unchanged and only sets
            // IconName.
            if (MobileMetaType != null &&
                    MobileMetaType == MobileColumnMetaType.Trend)
            {
                GetTrandIcon();
            }
            else if (MobileMetaType != null &&
                      MobileMetaType == MobileColumnMetaType.Percent)
            {
                res += GetTranslation("Report_Precent");
            }
            else if (MobileMetaType != null &&
                     MobileMetaType == MobileColumnMetaType.Duration)
            {
                // Duration replaces the text for DateTime and Integer columns only. It re-reads
                // the raw value, so the switch's date formatting is discarded.
                if (ColumnType == ReportColumnType.DateTime)
                {
                    res = GetDateTimeDuration();
                }
                if (ColumnType == ReportColumnType.Integer)
                {
                    res = ConvertToIntDuration();
                }
            }

            return res;
        }

        private string GetDateTimeDuration()
        {
            // Reads the value as epoch seconds. Zero or a non-number gives null, so DisplayValue
            // becomes null rather than "-".
            if (_data.Value != null && long.TryParse(_data.Value.ToString(), out var time))
            {
                if (time == 0)
                {
                    return null;
                }
                var datetime = EpochDateTimeConverter.DateTimeFromSeconds(time);
                return ReportHelper.GetCalcDateReport(datetime);
            }
            return null;
        }

        /// <summary>
        /// A value that does not parse as a Trend leaves IconName unchanged. A parsed value
        /// matching none of the three cases gets "back".
        /// </summary>
        private void GetTrandIcon()
        {
            if (_data.Value != null &&
                Enum.TryParse(_data.Value.ToString(), out Trend trendIcon))
            {
                switch (trendIcon)
                {
                    case Trend.Increase:
                        IconName = "trend_increase";
                        break;
                    case Trend.Decrease:
                        IconName = "trend_decrease";
                        break;
                    case Trend.StayTheSame:
                        IconName = "trend_no_change";
                        break;
                    default:
                        IconName = "back";
                        break;
                }
            }
        }

        private string ConvertToAnimalsToInspect()
        {
            // The cell value is JSON text. Only MostImportantReport is shown, translated, and an
            // empty one shows as blank.
            var reason = JsonHelper.DeSerializerResponse<AnimalsToInspectReasonsCalculation>(_data.Value.ToString());
            return string.IsNullOrEmpty(reason.MostImportantReport) ? "" : GetTranslation(reason.MostImportantReport);
        }

        private string ConvertToLocalization()
        {
            var value = _data.Value.ToString();
            // An empty string is returned as is, with no lookup of an empty key.
            if (string.IsNullOrEmpty(value)) return value;
            return GetTranslation(value);
        }

        private string ConvertToDouble()
        {
            var value = _data.Value.ToString();
            // Parses with en-US rules whatever the device culture, so "1,234.5" reads as 1234.5.
            // Text that does not parse is shown raw.
            if (!double.TryParse(value, NumberStyles.Number, new CultureInfo("en-US"), out var doubleValue)) return value;
            // Rounds halves away from zero, so 1.125 gives 1.13. The result is printed in the
            // current culture, so its decimal separator can differ from the input's.
            return Math.Round(doubleValue, 2, MidpointRounding.AwayFromZero).ToString();
        }

        private string ConverToBool()
        {
            var value = _data.Value.ToString();
            // "true" or "false" in any letter case become translated Yes/No. Anything else is
            // shown raw.
            return bool.TryParse(value, out var boolValue) ? boolValue ? GetTranslation("Yes_Key") : GetTranslation("No_Key") : value;
        }

        /// <summary>
        /// Non-numeric text is returned unchanged. If conversion or formatting throws, the
        /// exception is logged and the raw text is shown.
        /// </summary>
        private string ConvertToDateTime(Func<DateTime, string> formattedFunc)
        {
            var value = string.Empty;

            try
            {
                value = _data.Value.ToString();

                if (!long.TryParse(value, out var data)) return value;

                var dt = EpochDateTimeConverter.DateTimeFromSeconds(data);

                return formattedFunc(dt);
            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(e);
            }

            return value;
        }

        private string ConvertToIntDuration()
        {
            var value = _data.Value.ToString();
            // The TimeSpan takes the parsed integer as minutes, so 90 becomes "01:30".
            if (!int.TryParse(value, out var milliseconds)) return value;
            var time = new TimeSpan(0, milliseconds, 0);

            // The hours part does not wrap at 24, so 1500 minutes shows as "25:00".
            return ((long)Math.Abs(time.TotalHours)).ToString("00") + time.ToString("':'mm");
        }

        private string GetTranslation(string key)
        {
            return Converters.TextSourceValueConverter.Instance.GetTranslation(key);
        }

    }

}
