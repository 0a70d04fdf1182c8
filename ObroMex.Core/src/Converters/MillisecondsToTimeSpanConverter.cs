using System;
using Newtonsoft.Json;

namespace ObroMex.Core.Converters
{
    /// <summary>
    /// Reads a millisecond count as a TimeSpan, for example 1500 gives 1.5 seconds, and writes a
    /// TimeSpan back as its millisecond count.
    /// </summary>
    public class MillisecondsToTimeSpanConverter : JsonConverter
    {
        /// <summary>
        /// A JSON null gives null; a fraction is rounded by Convert.ToInt64.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value != null)
                return TimeSpan.FromMilliseconds(Convert.ToInt64(reader.Value));
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Convert.ToInt64(((TimeSpan)value).TotalMilliseconds));
        }

        public override bool CanConvert(Type objectType) => true;
    }
}
