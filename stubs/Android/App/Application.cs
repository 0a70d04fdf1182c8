// Stand-in for the Android platform's application layer (Android.App): activities, dialogs, lifecycle.
//
// Device hooks (all no-ops until the device sets them):
//  - Application.Host (IHost): StartActivity, Finish, dialogs/toasts shown or hidden, data/asset folders,
//    resource values; Application.Context and Application.SynchronizationContext (the UI thread; View.Post,
//    RunOnUiThread and timers post there, and run inline while it is null).
//  - Instrumentation.CallActivityOnXxx drives an activity's lifecycle; the first resume attaches its window.
//  - LayoutInflater.Resolver builds layouts; a change to a shown view tree posts a layout pass that runs its
//    ViewTreeObserver's global-layout listeners.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public interface IHost
    {
        string PackageName { get; }
        string VersionName { get; }
        string DataDirectory { get; }
        string AssetsDirectory { get; }
        string GetResourceValue(int id);
        int GetIdentifier(string name, string type);
        void StartActivity(Context context, Intent intent);
        void Finish(Activity activity);
        void ShowDialog(Dialog dialog, bool shown);
        void ShowToast(Toast toast);
        void KillProcess();
    }

    public class Application : ContextWrapper
    {
        public Application() : base(null)
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public static IHost Host { get; set; }
        public static Context Context { get; set; }
        public static SynchronizationContext SynchronizationContext { get; set; }

        internal static bool OnUiThread => SynchronizationContext == null || SynchronizationContext.Current == SynchronizationContext;

        internal static void Post(Action action, long delayMillis = 0)
        {
            var ui = SynchronizationContext;
            if (ui == null)
            {
                action();
                return;
            }
            if (delayMillis <= 0)
                ui.Post(_ => action(), null);
            else
                Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => ui.Post(__ => action(), null));
        }
    }

    public class Service : ContextWrapper
    {
        public Service() : base(null)
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Falls back to the service itself while Application.Context is unset; on Android this is
        /// always the application object.
        /// </summary>
        public override Context ApplicationContext => Application.Context ?? this;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    public class Activity : ContextThemeWrapper
    {
        Window _window;
        bool _resumedOnce;
        bool _menuInvalid = true;
        IMenu _menu;

        public Activity() : base(null, 0)
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public Window Window => _window ??= new Window(this);
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public View CurrentFocus => _window?.DecorView.FindFocus();
        public string Title { get; set; }
        public override Context ApplicationContext => Application.Context ?? this;

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.Inflate(layoutResID, Window.ContentParent, false));
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public View FindViewById(int id) => _window?.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => _window?.DecorView.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (Application.OnUiThread)
                action();
            else
                Application.Post(action);
        }

        public override void StartActivity(Intent intent) => Application.Host?.StartActivity(this, intent);

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Application.Host?.Finish(this);
        }

        public void InvalidateOptionsMenu() => _menuInvalid = true;

        internal IMenu BuildOptionsMenu()
        {
            if (_menuInvalid)
            {
                _menuInvalid = false;
                var menu = new Menu();
                _menu = DispatchCreateOptionsMenu(menu) && DispatchPrepareOptionsMenu(menu) ? menu : null;
            }
            return _menu;
        }

        // Whether the action bar shows its home button (a plain activity has no action bar here).
        internal virtual bool HomeShown => false;

        internal virtual bool DispatchCreateOptionsMenu(IMenu menu) => OnCreateOptionsMenu(menu);
        internal virtual bool DispatchPrepareOptionsMenu(IMenu menu) => OnPrepareOptionsMenu(menu);

        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => OnOptionsItemSelected(item);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual void OnTrimMemory([GeneratedEnum] TrimMemory level)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        internal virtual void DispatchCreate(Bundle state)
        {
            lock (ActivityManager.Running)
                ActivityManager.Running.Add(this);
            OnCreate(state);
        }

        internal virtual void DispatchPostCreate(Bundle state) => OnPostCreate(state);
        internal virtual void DispatchStart() => OnStart();
        internal virtual void DispatchNewIntent(Intent intent) => OnNewIntent(intent);
        internal virtual void DispatchSave(Bundle outState) => OnSaveInstanceState(outState);
        internal virtual void DispatchPause() => OnPause();
        internal virtual void DispatchStop() => OnStop();

        internal virtual void DispatchResume()
        {
            OnResume();
            if (!_resumedOnce)
            {
                _resumedOnce = true;
                Window.DecorView.DispatchAttached();
            }
        }

        internal virtual void DispatchDestroy()
        {
            IsDestroyed = true;
            lock (ActivityManager.Running)
                ActivityManager.Running.Remove(this);
            OnDestroy();
            _window?.DecorView.DispatchDetached();
        }
    }

    // Drives activity lifecycles: the device calls these in the order a phone would.
    public class Instrumentation : Java.Lang.Object
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.DispatchCreate(icicle);
        public void CallActivityOnPostCreate(Activity activity, Bundle icicle) => activity.DispatchPostCreate(icicle);
        public void CallActivityOnStart(Activity activity) => activity.DispatchStart();
        public void CallActivityOnResume(Activity activity) => activity.DispatchResume();
        public void CallActivityOnNewIntent(Activity activity, Intent intent) => activity.DispatchNewIntent(intent);
        public void CallActivityOnSaveInstanceState(Activity activity, Bundle outState) => activity.DispatchSave(outState);
        public void CallActivityOnPause(Activity activity) => activity.DispatchPause();
        public void CallActivityOnStop(Activity activity) => activity.DispatchStop();
        public void CallActivityOnDestroy(Activity activity) => activity.DispatchDestroy();

        // The options menu as the phone shows it: built on first use and again after InvalidateOptionsMenu
        // (null when the activity declines a menu); choosing an item goes through Activity.OnMenuItemSelected.
        public IMenu GetOptionsMenu(Activity activity) => activity.BuildOptionsMenu();

        // The action bar's home (hamburger or back arrow) button as the item a tap on it hands to
        // Activity.OnMenuItemSelected (id Android.Resource.Id.Home); null while the activity shows none.
        public IMenuItem GetHomeItem(Activity activity) => activity.HomeShown ? new Menu().Add(0, Android.Resource.Id.Home, 0, string.Empty) : null;

        // A tap on the home button or on a visible options-menu item: the activity gets the item, then an item
        // with an action view (a collapsible search field) expands it. False when no such item is shown.
        public bool PerformMenuItem(Activity activity, int itemId)
        {
            var item = itemId == Android.Resource.Id.Home ? GetHomeItem(activity) : GetOptionsMenu(activity)?.FindItem(itemId);
            if (item == null || !item.IsVisible)
                return false;
            activity.OnMenuItemSelected(0, item);
            item.ExpandActionView();
            return true;
        }
    }
}

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        /// <summary>
        /// themeResId is ignored here; Android applies that theme to the wrapped context.
        /// </summary>
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base)
        {
        }

        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 0x400,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000)
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        AdjustResize = 0x10,
        AdjustPan = 0x20,
        AdjustNothing = 0x30
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            Context = context;
            DecorView = new FrameLayout(context);
            ContentParent = new FrameLayout(context) { Id = Android.Resource.Id.Content };
            DecorView.AddView(ContentParent);
        }

        public Context Context { get; }
        public FrameLayout DecorView { get; }
        internal FrameLayout ContentParent { get; }
        public WindowManagerFlags Flags { get; private set; }
        public GravityFlags Gravity { get; private set; }
        public WindowFeatures Features { get; private set; }
        public Graphics.Drawables.Drawable BackgroundDrawable { get; private set; }
        public Graphics.Color StatusBarColor { get; private set; }
        public int Width { get; private set; } = -1;
        public int Height { get; private set; } = -1;

        internal void SetContentView(View view)
        {
            ContentParent.RemoveAllViews();
            if (view == null)
                return;
            // The view is first taken from its old parent here, whereas Android's
            // ViewGroup.AddView throws for a child that still has a parent.
            if (view.Parent is ViewGroup old)
                old.RemoveView(view);
            ContentParent.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        /// <summary>
        /// Always true here; Android throws when a feature is requested after content has been
        /// added.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId)
        {
            Features |= featureId;
            return true;
        }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public void SetBackgroundDrawable(Graphics.Drawables.Drawable drawable) => BackgroundDrawable = drawable;
        public void SetStatusBarColor(Graphics.Color color) => StatusBarColor = color;

        public void SetLayout(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
