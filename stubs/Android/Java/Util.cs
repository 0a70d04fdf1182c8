// Stand-in for the Java class library parts the app calls (Java.IO, Java.Util, Java.Text), over .NET.
using System;
using System.Globalization;
using System.IO;

namespace Java.IO
{
    public interface ISerializable
    {
    }

    public class IOException : System.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class File : Java.Lang.Object
    {
        public File(string pathname) { Path = pathname; }
        public File(File parent, string child) { Path = System.IO.Path.Combine(parent.Path, child); }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public bool Mkdir()
        {
            if (Exists())
                return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
                System.IO.File.Delete(Path);
            else if (Directory.Exists(Path) && Directory.GetFileSystemEntries(Path).Length == 0)
                Directory.Delete(Path);
            else
                return false;
            return true;
        }

        public override string ToString() => Path;
    }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly FileStream _stream;

        public FileOutputStream(File file)
        {
            try
            {
                _stream = new FileStream(file.Path, FileMode.Create, FileAccess.Write);
            }
            catch (System.IO.IOException e)
            {
                throw new FileNotFoundException(e.Message, file.Path);
            }
        }

        public void Write(byte[] buffer) => _stream.Write(buffer, 0, buffer.Length);
        public void Flush() => _stream.Flush();
        public void Close() => _stream.Dispose();
    }
}

namespace Java.Util
{
    public class UUID : Java.Lang.Object
    {
        readonly Guid _value;
        UUID(Guid value) { _value = value; }

        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override string ToString() => _value.ToString();
    }

    public class Locale : Java.Lang.Object
    {
        readonly string _name;

        public Locale(string language) { _name = language?.ToLowerInvariant() ?? string.Empty; }

        public static Locale Default => new Locale(string.Empty) { };
        public override string ToString() => _name.Length > 0 ? _name : (CultureInfo.CurrentCulture.Name.Length > 0 ? CultureInfo.CurrentCulture.Name.Replace('-', '_') : "en_US");
    }

    public class TimeZone : Java.Lang.Object
    {
        TimeZone(TimeZoneInfo info) { Info = info; }
        internal TimeZoneInfo Info { get; }
        public string ID => Info.Id;

        public static TimeZone Default => new TimeZone(TimeZoneInfo.Local);

        public static TimeZone GetTimeZone(string id)
        {
            if (id == "UTC" || id == "GMT")
                return new TimeZone(TimeZoneInfo.Utc);
            try
            {
                return new TimeZone(TimeZoneInfo.FindSystemTimeZoneById(id));
            }
            catch (TimeZoneNotFoundException)
            {
                return new TimeZone(TimeZoneInfo.Utc);
            }
        }
    }

    public class Date : Java.Lang.Object
    {
        public Date(long date) { Time = date; }
        public long Time { get; set; }
        internal DateTimeOffset Utc => DateTimeOffset.FromUnixTimeMilliseconds(Time);
    }

    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        Date = 5,
        HourOfDay = 11,
        Minute = 12,
        Second = 13
    }

    public class Calendar : Java.Lang.Object
    {
        Calendar(TimeZone zone)
        {
            TimeZone = zone;
            TimeInMillis = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public TimeZone TimeZone { get; set; }
        public long TimeInMillis { get; set; }

        public Date Time
        {
            get => new Date(TimeInMillis);
            set => TimeInMillis = value.Time;
        }

        public static Calendar Instance => new Calendar(TimeZone.Default);
        public static Calendar GetInstance(TimeZone zone) => new Calendar(zone);

        public int Get(CalendarField field)
        {
            var local = TimeZoneInfo.ConvertTime(DateTimeOffset.FromUnixTimeMilliseconds(TimeInMillis), TimeZone.Info);
            return field switch
            {
                CalendarField.Year => local.Year,
                CalendarField.Month => local.Month - 1,
                CalendarField.Date => local.Day,
                CalendarField.HourOfDay => local.Hour,
                CalendarField.Minute => local.Minute,
                CalendarField.Second => local.Second,
                _ => throw new ArgumentOutOfRangeException(nameof(field))
            };
        }
    }
}

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        readonly string _format;

        public SimpleDateFormat(string pattern)
        {
            _format = ToNet(pattern);
        }

        public Util.TimeZone TimeZone { get; set; } = Util.TimeZone.Default;

        // Java letters that differ from .NET: E (day name), a (am/pm), S (milliseconds); '/' and ':' are literal.
        static string ToNet(string pattern)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < pattern.Length;)
            {
                var c = pattern[i];
                int n = 1;
                while (i + n < pattern.Length && pattern[i + n] == c)
                    n++;
                sb.Append(c switch
                {
                    'E' => n >= 4 ? "dddd" : "ddd",
                    'a' => "tt",
                    'S' => new string('f', n),
                    '/' or ':' or ',' or '-' or '.' => "'" + new string(c, n) + "'",
                    _ => new string(c, n)
                });
                i += n;
            }
            return sb.ToString();
        }

        public string Format(Util.Date date) =>
            TimeZoneInfo.ConvertTime(date.Utc, TimeZone.Info).ToString(_format, CultureInfo.InvariantCulture);

        public Util.Date Parse(string source)
        {
            var local = DateTime.ParseExact(source, _format, CultureInfo.InvariantCulture);
            var offset = TimeZone.Info.GetUtcOffset(local);
            return new Util.Date(new DateTimeOffset(local, offset).ToUnixTimeMilliseconds());
        }
    }
}
