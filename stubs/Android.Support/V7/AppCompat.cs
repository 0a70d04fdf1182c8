// Stand-in for the Android support library's AppCompat layer (Android.Support.V7.App, .Content.Res,
// Android.Support.Graphics.Drawable, Android.Support.Design.Widget): action bar, compat dialogs and widgets hold state.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            Toolbar = toolbar;
        }

        internal Android.Support.V7.Widget.Toolbar Toolbar { get; }
        public bool IsShowing { get; private set; } = true;
        public bool DisplayHomeAsUpEnabled { get; private set; }
        public bool DisplayShowHomeEnabled { get; private set; }
        public bool DisplayShowTitleEnabled { get; private set; } = true;
        public Drawable BackgroundDrawable { get; private set; }
        public string Title
        {
            get => Toolbar?.Title;
            set
            {
                if (Toolbar != null)
                    Toolbar.Title = value;
            }
        }

        public void Show() => SetShowing(true);
        public void Hide() => SetShowing(false);

        void SetShowing(bool showing)
        {
            IsShowing = showing;
            if (Toolbar != null)
                Toolbar.Visibility = showing ? ViewStates.Visible : ViewStates.Gone;
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;
        public void SetDisplayShowHomeEnabled(bool showHome) => DisplayShowHomeEnabled = showHome;
        public void SetDisplayShowTitleEnabled(bool showTitle) => DisplayShowTitleEnabled = showTitle;
        public void SetBackgroundDrawable(Drawable d) => BackgroundDrawable = d;
    }

    public class AppCompatActivity : FragmentActivity
    {
        public AppCompatActivity()
        {
        }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);

        internal override bool HomeShown => SupportActionBar != null && SupportActionBar.IsShowing && SupportActionBar.DisplayHomeAsUpEnabled;
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context)
        {
        }

        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new class Builder : Java.Lang.Object
        {
            readonly Context _context;
            bool _cancelable = true;

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _cancelable = cancelable;
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context);
                dialog.SetCancelable(_cancelable);
                return dialog;
            }
        }
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        readonly Android.Support.V4.Widget.DrawerLayout _drawer;

        /// <summary>
        /// The activity and both description resources are ignored here; in the support library the
        /// descriptions become the drawer indicator's accessibility text.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            _drawer = drawerLayout;
        }

        public bool DrawerIndicatorEnabled { get; set; } = true;

        /// <summary>
        /// Does nothing in this stub, whereas the support library updates the drawer indicator to
        /// match whether the drawer is open.
        /// </summary>
        public void SyncState()
        {
        }

        public void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) => SyncState();

        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item == null || item.ItemId != Android.Resource.Id.Home || !DrawerIndicatorEnabled)
                return false;
            var drawer = (int)GravityFlags.Start;
            if (_drawer.IsDrawerOpen(drawer))
                _drawer.CloseDrawer(drawer);
            else if (_drawer.LockMode == Android.Support.V4.Widget.DrawerLayout.LockModeUnlocked)
                _drawer.OpenDrawer(drawer);
            return true;
        }

        public virtual void OnDrawerOpened(Android.Views.View drawerView)
        {
        }

        public virtual void OnDrawerClosed(Android.Views.View drawerView)
        {
        }

        public virtual void OnDrawerSlide(Android.Views.View drawerView, float slideOffset)
        {
        }

        public virtual void OnDrawerStateChanged(int newState)
        {
        }
    }

    public static class AppCompatDelegate
    {
        public static bool CompatVectorFromResourcesEnabled { get; set; }
    }
}

namespace Android.Support.V7.Content.Res
{
    public static class AppCompatResources
    {
        /// <summary>
        /// The context is ignored here; the support library loads the drawable through it.
        /// </summary>
        public static Drawable GetDrawable(Context context, int resId) => Drawable.FromResource(resId);
    }
}

namespace Android.Support.Graphics.Drawable
{
    public class VectorDrawableCompat : Android.Graphics.Drawables.Drawable
    {
    }
}

namespace Android.Support.Design.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context)
        {
        }

        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected CoordinatorLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public int AnchorId { get; set; } = -1;
            public int AnchorGravity { get; set; }
        }
    }

    public class FloatingActionButton : ImageView
    {
        public FloatingActionButton(Context context) : base(context)
        {
            Clickable = Focusable = true;
        }

        public FloatingActionButton(Context context, IAttributeSet attrs) : this(context)
        {
        }

        protected FloatingActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context)
        {
        }

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected NavigationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
