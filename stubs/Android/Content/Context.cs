// Stand-in for the Android platform's Context family (Android.Content): holds state, services record calls.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string LayoutInflaterService = "layout_inflater";

        static readonly Dictionary<string, object> _services = new Dictionary<string, object>();

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Resources Resources => Resources.System;
        public virtual Context ApplicationContext => Application.Context ?? this;
        public virtual AssetManager Assets => Resources.Assets;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual string PackageName => Application.Host?.PackageName ?? "app";
        public virtual Java.IO.File CacheDir => DataDir("cache");

        /// <summary>
        /// This always returns an existing directory, creating it if needed. On Android the call
        /// can return null when external storage is unavailable.
        /// </summary>
        public virtual Java.IO.File GetExternalFilesDir(string type) => DataDir(type == null ? "external" : Path.Combine("external", type));

        static Java.IO.File DataDir(string name)
        {
            var root = Application.Host?.DataDirectory ?? Path.Combine(Path.GetTempPath(), "android-data");
            var dir = Path.Combine(root, name);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        Views.LayoutInflater _inflater;

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService)
                return _inflater ??= new Views.LayoutInflater(this);
            lock (_services)
            {
                if (!_services.TryGetValue(name, out var service))
                {
                    service = name switch
                    {
                        ActivityService => new ActivityManager(),
                        InputMethodService => new Views.InputMethods.InputMethodManager(),
                        NotificationService => new NotificationManager(),
                        PowerService => new PowerManager(),
                        _ => null
                    };
                    _services[name] = service;
                }
                return (Java.Lang.Object)service;
            }
        }

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetText(int resId) => Resources.GetString(resId);

        /// <summary>
        /// Only attributes present in the given set are found, and resid, defStyleAttr and
        /// defStyleRes are ignored. With no set every lookup falls back to its default. Android
        /// also resolves values from the theme and styles.
        /// </summary>
        public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray(null, attrs);
        public TypedArray ObtainStyledAttributes(int resid, int[] attrs) => new TypedArray(null, attrs);
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => new TypedArray(set, attrs);
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(set, attrs);

        public virtual void StartActivity(Intent intent) => Application.Host?.StartActivity(this, intent);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper(Context @base)
        {
            BaseContext = @base;
        }

        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context BaseContext { get; private set; }
        public override Resources Resources => BaseContext?.Resources ?? base.Resources;

        protected void AttachBaseContext(Context @base) => BaseContext = @base;
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x4000000
    }

    public enum TrimMemory
    {
        Complete = 80,
        Moderate = 60,
        Background = 40,
        UiHidden = 20,
        RunningCritical = 15,
        RunningLow = 10,
        RunningModerate = 5
    }

    public class Intent : Java.Lang.Object, OS.IParcelable
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext?.PackageName, type);
        }

        protected Intent(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Action { get; set; }
        public string Type { get; set; }
        public Net.Uri Data { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; } = new Bundle();

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent("android.intent.action.CHOOSER");
            chooser.Extras.Put(ExtraIntent, target);
            chooser.Extras.Put(ExtraTitle, title);
            return chooser;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, Java.IO.ISerializable value) => Put(name, value);

        Intent Put(string name, object value)
        {
            Extras.Put(name, value);
            return this;
        }

        public string GetStringExtra(string name) => Extras.GetString(name);
        public IParcelable GetParcelableExtra(string name) => Extras.Value(name) as IParcelable;
        public IParcelable[] GetParcelableArrayExtra(string name) => Extras.Value(name) as IParcelable[];
        public Java.IO.ISerializable GetSerializableExtra(string name) => Extras.Value(name) as Java.IO.ISerializable;
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string packageName, Type type)
        {
            PackageName = packageName;
            Type = type;
            ClassName = type?.FullName;
        }

        public string ShortClassName => ClassName != null && PackageName != null && ClassName.StartsWith(PackageName + ".") ? ClassName.Substring(PackageName.Length) : ClassName;

        public string PackageName { get; }
        public string ClassName { get; }
        public Type Type { get; }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action)
        {
            Actions.Add(action);
        }

        public List<string> Actions { get; } = new List<string>();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }
}

namespace Android.OS
{
    public interface IParcelable : Runtime.IJavaObject
    {
    }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public void PutString(string key, string value) => _values[key] = value;
        public string GetString(string key) => Value(key) as string;
        internal void Put(string key, object value) => _values[key] = value;
        internal object Value(string key) => _values.TryGetValue(key, out var value) ? value : null;
    }
}

namespace Android.OS
{
    public interface IBinder
    {
    }
}
