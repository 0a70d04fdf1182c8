// Stand-in for the logging SDK's managed API (Com.Bradarix.Sdk): records the session, the log lines and the
// device strings it is given; sends nothing. Only the members ObroMex calls.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Com.Bradarix.Sdk
{
    public enum LogLevel
    {
        Debug,
        Warning,
        Error
    }

    public static class Bradarix
    {
        static readonly List<(LogLevel Level, string Tag, string Text)> _logs = new List<(LogLevel, string, string)>();
        static readonly Dictionary<string, string> _deviceStrings = new Dictionary<string, string>();

        public static string AppKey { get; private set; }
        public static string SessionIdentifier { get; private set; }
        public static bool CrashReportingEnabled { get; private set; }

        public static IReadOnlyList<(LogLevel Level, string Tag, string Text)> Logs
        {
            get
            {
                lock (_logs)
                    return _logs.ToArray();
            }
        }

        public static IReadOnlyDictionary<string, string> DeviceStrings
        {
            get
            {
                lock (_deviceStrings)
                    return new Dictionary<string, string>(_deviceStrings);
            }
        }

        public static void Init(Context context, string appKey, bool debug)
        {
            AppKey = appKey;
            SessionIdentifier = Guid.NewGuid().ToString();
        }

        public static void EnableXamarinCrashReporting() => CrashReportingEnabled = true;

        public static void Log(long line, string method, string file, LogLevel level, string tag, string text)
        {
            lock (_logs)
                _logs.Add((level, tag, text));
        }

        public static void SetDeviceString(string key, string value)
        {
            lock (_deviceStrings)
                _deviceStrings[key] = value;
        }
    }
}
