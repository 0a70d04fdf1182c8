/*
 * Formats a date, a time, or a date and time with a caller-given format string.
 */
using System;

namespace ObroMex.Core.IProviders
{
    public interface IDateTimeProvider
    {
        string GetDateFormatted(DateTime dateTime);

        string GetDateTimeFormatted(DateTime dateTime, string format);

        string GetTimeFormatted(DateTime dateTime);
    }
}
