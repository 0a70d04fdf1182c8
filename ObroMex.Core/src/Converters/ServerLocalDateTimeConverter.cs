/*
 * Json.NET converter that exchanges DateTime values as Unix-epoch seconds shifted by the logged-in
 * user's time zone offset. Writing converts to UTC epoch seconds and subtracts the offset. Reading
 * adds the offset back and returns local time. Login data must be available before any conversion
 * runs.
 */
using System;
using ObroMex.Core.Interfaces;
using MvvmCross;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ObroMex.Core.Converters
{
    public class ServerLocalDateTimeConverter : DateTimeConverterBase
    {
        private ILoginService _loginService;
        /// <summary>
        /// Resolved on first access and then kept, so the converter can be created before the login
        /// service is registered.
        /// </summary>
        public ILoginService LoginService
        {
            get
            {
                if (_loginService == null)
                    _loginService = Mvx.IoCProvider.Resolve<ILoginService>();
                return _loginService;
            }
        }

        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                return;
            long unixTime = ToSecondsEpochTime((DateTime)value);

            // The offset is in minutes, e.g. 120 minutes subtracts 7200 seconds; a null offset
            // leaves the UTC seconds unshifted.
            if (LoginService.LoginData.TimeZone.UtcOffset != null)
            {
                var secondOffset = ConvertMinutesToSeconds(LoginService.LoginData.TimeZone.UtcOffset.Value);

                unixTime -= secondOffset;
            }
            // The seconds are written as a JSON string, not as a number.
            serializer.Serialize(writer, unixTime.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
                return null;
            var seconds = serializer.Deserialize<long>(reader);

            if (LoginService.LoginData.TimeZone.UtcOffset != null)
            {
                var secondOffset = ConvertMinutesToSeconds(LoginService.LoginData.TimeZone.UtcOffset.Value);

                // Mirrors the write step: the same offset is added back before the epoch seconds
                // become a DateTime.
                seconds += secondOffset;
            }

            return DateTimeFromSeconds(seconds);
        }

        /// <summary>
        /// Result is converted to local time, so its Kind is Local.
        /// </summary>
        public static DateTime DateTimeFromSeconds(long seconds) => Epoch.AddSeconds(seconds).ToLocalTime();
        public static long ToSecondsEpochTime(DateTime dateTime) => (long)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;

        public static long ConvertMinutesToSeconds(long minutes) => (long)TimeSpan.FromMinutes(minutes).TotalSeconds;
    }
}
