/*
 * Converts between .NET DateTime values, epoch seconds or milliseconds, and Java Calendar and Date
 * objects, and formats dates with a culture taken from the user's language. The culture is built
 * lazily from the localization service's language code, with the Android default locale as
 * fallback. It is rebuilt whenever that service raises its language-changed event. Java-side
 * formatting uses the device's default time zone or the calendar's own zone, not the cached
 * culture.
 */
using System;
using System.Globalization;
using Android.OS;
using Android.Util;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using Java.Text;
using Java.Util;
using MvvmCross;
using Calendar = Java.Util.Calendar;
using TimeZone = Java.Util.TimeZone;

namespace ObroMex.Droid.Provaiders
{
    public class DateTimeProvider : IDateTimeProvider
    {
        private ILocalizationService _localizationService;

        public ILocalizationService LocalizationService => _localizationService ?? (_localizationService = Mvx.IoCProvider.Resolve<ILocalizationService>());

        /// <summary>
        /// Reading LocalizationService here resolves it from the IoC container, so the service must
        /// be registered before this provider is built. The handler recomputes the culture so that
        /// later formatting follows the new language.
        /// </summary>
        public DateTimeProvider()
        {
            LocalizationService.OnLanguageCodeChanged += (s, e) =>
            {
                _culture = GetCultureInfo();
            };
        }

        private CultureInfo _culture;

        public CultureInfo Culture => _culture ?? (_culture = GetCultureInfo());

        public string GetSimpleDateDateFormatted(Calendar cal)
        {
            // Formats in the calendar's own time zone; month and day names come from the Java
            // default locale, not from Culture.
            var timeFormatter = new SimpleDateFormat("EEE, d MMM yyyy, HH:mm");
            timeFormatter.TimeZone = cal.TimeZone;
            return timeFormatter.Format(cal.Time);
        }

        public Calendar GetCalendar(DateTime date)
        {
            Calendar calendar = Calendar.GetInstance(TimeZone.Default);
            calendar.TimeInMillis = EpochDateTimeConverter.ToMillisecondsEpochTime(date);
            return calendar;
        }

        public Calendar GetCalendarFromSeconds(long seconds)
        {
            Calendar calendar = Calendar.GetInstance(TimeZone.Default);
            // Epoch seconds become milliseconds, e.g. 1,500 s becomes 1,500,000 ms. The calendar
            // fields are then read in the device's default time zone.
            calendar.TimeInMillis = seconds * 1000L;
            return calendar;
        }

        public Java.Util.Date GetCalenderFromUTC(long seconds)
        {
            // The date is formatted as UTC text and parsed back with the same UTC formatter, so
            // the result is the same instant at whole-second precision.
            var timeInMillis = seconds * 1000;
            var df = new SimpleDateFormat("yyyy/MM/dd HH:mm:ss");
            df.TimeZone = TimeZone.GetTimeZone("UTC");
            var date = new Java.Util.Date(timeInMillis);
            return df.Parse(df.Format(date));
        }

        public DateTime GetDateTime(long millis)
        {
            return EpochDateTimeConverter.DateTimeFromMilliseconds(millis);
        }

        public string GetDateTimeFormatted(DateTime dateTime, string format)
        {
            return dateTime.ToString(format, Culture);
        }

        public string GetTimeFormatted(DateTime dateTime)
        {
            // Uses the culture's own short time pattern, so the output layout follows the user's
            // language.
            return dateTime.ToString(Culture.DateTimeFormat.ShortTimePattern, Culture);
        }

        public string GetDateFormatted(DateTime dateTime)
        {
            return dateTime.ToString(Culture.DateTimeFormat.ShortDatePattern, Culture);
        }

        private CultureInfo GetCultureInfo()
        {
            try
            {
                CultureInfo currentCultureInfo = null;
                // A user language code takes priority over the device locale; "th-th", in any
                // letter case, is mapped to the en-us culture instead.
                if (LocalizationService.UserLanguageCode != null)
                {
                    if (LocalizationService.UserLanguageCode.ToLower() == "th-th")
                    {
                        currentCultureInfo = new CultureInfo("en-us");
                    }
                    else
                    {
                        currentCultureInfo = new CultureInfo(LocalizationService.UserLanguageCode);
                    }
                }

                if (currentCultureInfo == null)
                {
                    // Java locale strings use underscores, e.g. "iw_IL" becomes "iw-il" here and
                    // then "he-IL" after mapping.
                    var androidLanguage = Java.Util.Locale.Default.ToString().Replace("_", "-");
                    currentCultureInfo = new CultureInfo(AndroidToDotnetLanguage(androidLanguage.ToLower()));
                }

                return currentCultureInfo;
            }
            catch (Exception e)
            {
                // An unknown culture name or a failing service is logged, and the current UI
                // culture is returned instead.
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(e);
                return CultureInfo.CurrentUICulture;
            }
        }

        private string AndroidToDotnetLanguage(string androidLanguage)
        {
            // The caller lowercases the input, which is why the case labels are lowercase; any
            // code not listed is returned unchanged.
            var netLanguage = androidLanguage;
            //certain languages need to be converted to CultureInfo equivalent
            switch (androidLanguage)
            {
                case "ms-bn":   // "Malaysian (Brunei)" not supported .NET culture
                case "ms-my":   // "Malaysian (Malaysia)" not supported .NET culture
                case "ms-sg":   // "Malaysian (Singapore)" not supported .NET culture
                    netLanguage = "ms"; // closest supported
                    break;
                case "in-id":  // "Indonesian (Indonesia)" has different code in  .NET
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-ch":  // "Schwiizertüütsch (Swiss German)" not supported .NET culture
                    netLanguage = "de-CH"; // closest supported
                    break;
                case "iw-il":
                    netLanguage = "he-IL";
                    break;
                default:
                    break;
            }

            return netLanguage;
        }

        public DateTime GetDateTimeFromCalender(Calendar CalendarTime)
        {
            // Java months are zero-based, hence the +1. Milliseconds are dropped, and the
            // resulting Kind is Unspecified.
            return new DateTime(CalendarTime.Get(CalendarField.Year),
                CalendarTime.Get(CalendarField.Month) + 1, CalendarTime.Get(CalendarField.Date),
                CalendarTime.Get(CalendarField.HourOfDay), CalendarTime.Get(CalendarField.Minute),
                CalendarTime.Get(CalendarField.Second));
        }
    }
}
