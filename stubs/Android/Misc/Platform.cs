// Stand-in for Android platform services (Android.OS, Android.App services, Android.Net, Android.Media,
// Android.Provider, Android.Webkit, Android.Bluetooth, Android.Nfc): they hold state and record calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string Nfc = "android.permission.NFC";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        KitkatWatch = 20,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28
    }

    public static class Build
    {
        public const string Fingerprint = "phone/host/host:9/PQ3A/1:user/release-keys";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;
        // The phone ends the app's process.
        public static void KillProcess(int pid)
        {
            if (Android.App.Application.Host == null)
                System.Environment.Exit(0);
            Android.App.Application.Host.KillProcess();
        }
    }

    public static class Environment
    {
        public static bool IsExternalStorageEmulated => true;
        public static Java.IO.File ExternalStorageDirectory => Application.Context?.GetExternalFilesDir(null) ?? new Java.IO.File(System.IO.Path.GetTempPath());
        internal static int ProcessId => System.Environment.ProcessId;
    }

    public enum WakeLockFlags
    {
        Partial = 1
    }

    public class PowerManager : Java.Lang.Object
    {
        public static PowerManager FromContext(Context context) => (PowerManager)context.GetSystemService(Context.PowerService);

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(tag);

        public class WakeLock : Java.Lang.Object
        {
            internal WakeLock(string tag) { Tag = tag; }
            public string Tag { get; }
            public bool IsHeld { get; private set; }
            public void Acquire() => IsHeld = true;
            public void Release() => IsHeld = false;
        }
    }

    public static class StrictMode
    {
        public static VmPolicy CurrentVmPolicy { get; private set; }
        public static void SetVmPolicy(VmPolicy policy) => CurrentVmPolicy = policy;

        public sealed class VmPolicy : Java.Lang.Object
        {
            VmPolicy() { }

            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }
}

namespace Android.App
{
    public class ActivityManager : Java.Lang.Object
    {
        internal static readonly List<Activity> Running = new List<Activity>();

        public IList<RunningTaskInfo> GetRunningTasks(int maxNum)
        {
            lock (Running)
                return Running.Count == 0 ? new List<RunningTaskInfo>() : new List<RunningTaskInfo> { new RunningTaskInfo(Running[Running.Count - 1]) };
        }

        public class RunningTaskInfo : Java.Lang.Object
        {
            internal RunningTaskInfo(Activity top)
            {
                TopActivity = new ComponentName(top.PackageName, top.GetType());
            }

            public ComponentName TopActivity { get; }
        }
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public List<NotificationChannel> Channels { get; } = new List<NotificationChannel>();
        public Dictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();

        public static NotificationManager FromContext(Context context) => (NotificationManager)context.GetSystemService(Context.NotificationService);

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            Channels.RemoveAll(c => c.Id == channel.Id);
            Channels.Add(channel);
        }

        public void Notify(int id, Notification notification) => Posted[id] = notification;
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x8000000
    }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Context context, Intent intent)
        {
            Context = context;
            Intent = intent;
        }

        public Context Context { get; }
        public Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, OS.IParcelable
    {
        readonly string _value;
        Uri(string value) { _value = value; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);
        public override string ToString() => _value;
    }
}

namespace Android.Media
{
    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2
    }

    public static class RingtoneManager
    {
        public static Net.Uri GetDefaultUri(RingtoneType type) => Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound");
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionBluetoothSettings = "android.settings.BLUETOOTH_SETTINGS";
        public const string ActionNfcSettings = "android.settings.NFC_SETTINGS";
    }
}

namespace Android.Webkit
{
    public class MimeTypeMap : Java.Lang.Object
    {
        static readonly Dictionary<string, string> _types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["pdf"] = "application/pdf",
            ["csv"] = "text/csv",
            ["txt"] = "text/plain",
            ["png"] = "image/png",
            ["jpg"] = "image/jpeg",
            ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public static string GetFileExtensionFromUrl(string url)
        {
            var path = url?.Split('?', '#')[0] ?? string.Empty;
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var dot = name.LastIndexOf('.');
            return dot < 0 ? string.Empty : name.Substring(dot + 1);
        }

        public string GetMimeTypeFromExtension(string extension) => extension != null && _types.TryGetValue(extension, out var type) ? type : null;
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
    }

    public class WebView : AbsoluteLayout
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }

        public void LoadUrl(string url) => Url = url;
    }
}

namespace Android.Widget
{
    public class Toolbar : Views.ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AbsoluteLayout : Views.ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context)
        {
        }

        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsoluteLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Android.Bluetooth
{
    // A phone with no paired devices: the adapter is present and off until the device stand-in adds devices.
    public class BluetoothAdapter : Java.Lang.Object
    {
        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public bool IsEnabled { get; set; }
        public ICollection<BluetoothDevice> BondedDevices { get; } = new List<BluetoothDevice>();
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        // connect opens the RFCOMM link to the device (the device stand-in plays the other end).
        public BluetoothDevice(string name, string address, Func<Stream> connect)
        {
            Name = name;
            Address = address;
            Link = connect;
        }

        public string Name { get; }
        public string Address { get; }
        internal Func<Stream> Link { get; }

        public OS.ParcelUuid[] GetUuids() => new[] { new OS.ParcelUuid("00001101-0000-1000-8000-00805f9b34fb") };
        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
    }

    public class BluetoothSocket : Java.Lang.Object
    {
        readonly BluetoothDevice _device;
        Stream _link;
        internal BluetoothSocket(BluetoothDevice device) { _device = device; }

        public bool IsConnected => _link != null;
        public Stream InputStream => _link;
        public Stream OutputStream => _link;

        public void Connect()
        {
            _link = _device.Link?.Invoke() ?? throw new Java.IO.IOException("read failed, socket might closed or timeout");
        }

        // Closing the socket ends the link: a read blocked on it returns.
        public void Close()
        {
            var link = _link;
            _link = null;
            link?.Dispose();
        }
    }
}

namespace Android.OS
{
    public class ParcelUuid : Java.Lang.Object
    {
        readonly string _uuid;
        public ParcelUuid(string uuid) { _uuid = uuid; }
        public override string ToString() => _uuid;
    }
}
