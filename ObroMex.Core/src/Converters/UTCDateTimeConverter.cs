/*
 * Json.NET converter that writes a DateTime as Unix seconds after adding the device's local UTC
 * offset, and subtracts that offset again on read before returning local time.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ObroMex.Core.Converters
{
    public class UTCDateTimeConverter : DateTimeConverterBase
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                return;
            DateTime dateTime = (DateTime)value;
            var CurrTimeZone = TimeZoneInfo.Local;
            var SCurOffset = CurrTimeZone.GetUtcOffset(dateTime);
            // In a UTC+2 zone, a local 10:00 is shifted to 12:00, and ToUniversalTime turns that
            // into 10:00 UTC. The stored seconds therefore equal the local wall-clock time read as
            // UTC.
            long unixTime = ToSecondsEpochTime(dateTime + SCurOffset);
            serializer.Serialize(writer, unixTime);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
                return null;

            var localDate = DateTimeFromSeconds(serializer.Deserialize<long>(reader));
            var CurrTimeZone = TimeZoneInfo.Local;
            var SCurOffset = CurrTimeZone.GetUtcOffset(localDate);
            // Reverses the write: the stored 10:00 UTC minus two hours is 08:00 UTC, which
            // ToLocalTime shows as 10:00 local.
            return (localDate - SCurOffset).ToLocalTime();
        }

        public static long ToSecondsEpochTime(DateTime dateTime) => ((DateTimeOffset)dateTime.ToUniversalTime()).ToUnixTimeSeconds();
        public static DateTime DateTimeFromSeconds(long seconds) => DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
    }
}
