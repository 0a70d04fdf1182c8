// Stand-in for the Android platform's resources (Android.Content.Res, Android.Content.PM): values come from the host.
using System;
using System.Globalization;
using System.IO;
using Android.App;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2
    }

    public enum Access
    {
        Unknown = 0,
        Random = 1,
        Streaming = 2,
        Buffer = 3
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public Configuration Configuration { get; } = new Configuration();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public AssetManager Assets { get; } = new AssetManager();

        internal string Value(int id) => Application.Host?.GetResourceValue(id);

        /// <summary>
        /// An unknown id gives an empty string here. Android throws Resources.NotFoundException.
        /// </summary>
        public string GetString(int id) => Value(id) ?? string.Empty;

        /// <summary>
        /// Only dp, dip and sp are scaled, so "16dp" at density 2 gives 32. Other units such as pt,
        /// in or mm come back as the bare number, and an unknown id gives 0 instead of throwing.
        /// </summary>
        public float GetDimension(int id)
        {
            var raw = Value(id)?.Trim() ?? "0";
            var unit = raw.TrimStart('-', '+', '.', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            float.TryParse(raw.Substring(0, raw.Length - unit.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out var number);
            return unit switch
            {
                "dp" or "dip" => number * DisplayMetrics.Density,
                "sp" => number * DisplayMetrics.ScaledDensity,
                _ => number
            };
        }

        public int GetIdentifier(string name, string defType, string defPackage) => Application.Host?.GetIdentifier(name, defType) ?? 0;
    }

    public class AssetManager : Java.Lang.Object
    {
        static string PathOf(string fileName) => global::System.IO.Path.Combine(Application.Host?.AssetsDirectory ?? "Assets", fileName);

        public Stream Open(string fileName) => File.OpenRead(PathOf(fileName));
        public Stream Open(string fileName, Access accessMode) => Open(fileName);
        public AssetFileDescriptor OpenFd(string fileName) => new AssetFileDescriptor(new FileInfo(PathOf(fileName)).Length);

        public string[] List(string path)
        {
            var dir = PathOf(path);
            if (!Directory.Exists(dir))
                return new string[0];
            return Array.ConvertAll(Directory.GetFileSystemEntries(dir), global::System.IO.Path.GetFileName);
        }
    }

    public class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(long length) { Length = length; }
        public long Length { get; }
    }

    public class TypedArray : Java.Lang.Object
    {
        readonly IAttributeSet _set;
        readonly int[] _attrs;

        internal TypedArray(IAttributeSet set, int[] attrs)
        {
            _set = set;
            _attrs = attrs ?? new int[0];
        }

        string Raw(int index)
        {
            if (_set == null || index < 0 || index >= _attrs.Length)
                return null;
            for (int i = 0; i < _set.AttributeCount; i++)
                if (_set.GetAttributeNameResource(i) == _attrs[index])
                    return _set.GetAttributeValue(i);
            return null;
        }

        public string GetString(int index) => Raw(index);
        public bool GetBoolean(int index, bool defValue) => bool.TryParse(Raw(index), out var v) ? v : defValue;
        public int GetInt(int index, int defValue) => int.TryParse(Raw(index), out var v) ? v : defValue;
        public void Recycle()
        {
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        Sensor = 4
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureNfc = "android.hardware.nfc";
        internal static PackageManager Instance { get; } = new PackageManager();

        // The phone has an NFC reader.
        public bool HasSystemFeature(string name) => name == FeatureNfc;
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { PackageName = packageName, VersionName = Application.Host?.VersionName ?? "1.0" };
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }
}
