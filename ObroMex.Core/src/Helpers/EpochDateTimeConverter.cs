/*
 * Converts between DateTime and Unix epoch counts, both as a Json.NET converter and through static
 * helpers that share the UTC Epoch field. WriteJson writes whole seconds as a JSON string, and
 * ReadJson reads seconds back as local time.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ObroMex.Core.Helpers
{
    /// <summary>
    /// Converts Javascript's built in Epoch time to .NET DateTime values and back.
    /// </summary>
    public class EpochDateTimeConverter : DateTimeConverterBase
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null value writes nothing at all.
            if (value == null) { return; }

            var date = (DateTime)value;
            var epoch = ToSecondsEpochTime(date);
            var epochstring = epoch.ToString();

            // The count is written as a quoted string rather than a JSON number.
            serializer.Serialize(writer, epochstring);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null yields null, so the target member must be nullable.
            if (reader.Value == null)
                return null;
            var seckunds = serializer.Deserialize<long>(reader);
            return DateTimeFromSeconds(seckunds);
        }

        public static DateTime DateTimeFromSeconds(long seconds)
        {
            var dtime = Epoch;
            dtime = dtime.AddSeconds(seconds);
            // Converts from UTC to the machine's local zone.
            var local = dtime.ToLocalTime();

            return local;
        }

        public static DateTime DateTimeFromUTC(long seconds)
        {
            var dtime = Epoch;
            dtime = dtime.AddSeconds(seconds);
            // Epoch is already Utc kind, so this call leaves the value unchanged.
            var utc = dtime.ToUniversalTime();

            return utc;
        }

        public static long ToSecondsEpochTime(DateTime dateTime)
        {
            // Values of Unspecified kind are treated as local. The cast drops fractional seconds.
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static long ToMillisecondsEpochTime(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        public static DateTime DateTimeFromMilliseconds(long milliseconds)
        {
            var dtime = Epoch;
            dtime = dtime.AddMilliseconds(milliseconds);
            var local = dtime.ToLocalTime();

            return local;
        }

        public static long? ConvertDateTimeToUnixTime(DateTime? date, bool isDatarequiredInMilliSeconds = false, DateTimeKind dateTimeKind = DateTimeKind.Local)
        {
            if (date == null)
            {
                return null;
            }

            // SpecifyKind relabels the value without shifting it. Convert.ToInt64 rounds to whole
            // seconds before the optional ×1000, so the millisecond result never has a sub-second
            // part.
            return Convert.ToInt64((DateTime.SpecifyKind(date.Value, dateTimeKind).ToUniversalTime() - Epoch).TotalSeconds) * (isDatarequiredInMilliSeconds ? 1000 : 1);

        }

        public static DateTime? GetDateTimeOffset(DateTime? date)
        {
            if (date != null)
            {
                // The offset comes from the machine zone and is zero for Utc kind. With a UTC+2
                // zone, two hours are added and the kind is left unchanged.
                var utcOffset = new DateTimeOffset(date.Value).Offset;
                date = date.Value.Add(utcOffset);
            }

            return date;
        }
    }
}
