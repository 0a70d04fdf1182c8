/*
 * Json.NET converter that reads a whole-second count as a TimeSpan and writes a TimeSpan back as
 * seconds.
 */
using System;
using Newtonsoft.Json;

namespace ObroMex.Core.Converters
{
    public class SecondsToTimeSpanConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value != null)
                return TimeSpan.FromSeconds(Convert.ToInt64(reader.Value));
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is TimeSpan)
            {
                TimeSpan ts = (TimeSpan)value;
                // TotalSeconds is rounded to a whole number, so 1500 milliseconds is written as 2.
                long seconds = Convert.ToInt64(ts.TotalSeconds);
                serializer.Serialize(writer, seconds);
            }
            else
            {
                // Any value that is not a TimeSpan is written as JSON null.
                serializer.Serialize(writer, null);
            }

        }

        public override bool CanConvert(Type objectType) => true;
    }
}
