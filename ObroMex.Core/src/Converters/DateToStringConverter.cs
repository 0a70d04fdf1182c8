/*
 * Formats a nullable date for display using only its date part; a null date gives null.
 */
using System;
using System.Globalization;
using ObroMex.Core.IProviders;
using MvvmCross;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class DateToStringConverter : MvxValueConverter<DateTime?, string>
    {
        protected override string Convert(DateTime? value, Type targetType, object parameter, CultureInfo culture)
        {
            string dateResString = null;
            if (value != null)
            {
                // A non-empty parameter is used as a .NET date format string; otherwise the
                // registered IDateTimeProvider formats the date.
                if (parameter != null && !String.IsNullOrEmpty(parameter.ToString()))
                {
                    dateResString = value.Value.Date.ToString(parameter.ToString());
                }
                else
                {
                    // Resolved on each call that has no format parameter.
                    IDateTimeProvider dateTimeProvider = Mvx.IoCProvider.Resolve<IDateTimeProvider>();

                    dateResString = dateTimeProvider.GetDateFormatted(value.Value.Date);
                }

            }

            return dateResString;
        }
    }
}
