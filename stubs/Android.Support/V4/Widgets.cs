// Stand-in for the Android support library's pager, drawer, swipe-refresh layout, cursor adapter and compat helpers
// (Android.Support.V4.View, .Widget, .App, .Content): state is held, page and drawer changes and a pull to refresh raise their callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        readonly List<Action> _observers = new List<Action>();

        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method destroyItem was not overridden");
        public virtual bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => view == @object;
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in _observers.ToArray())
                observer();
        }

        internal void Observe(Action observer) => _observers.Add(observer);
        internal void Unobserve(Action observer) => _observers.Remove(observer);
    }

    public class ViewPager : ViewGroup
    {
        readonly Dictionary<int, Java.Lang.Object> _items = new Dictionary<int, Java.Lang.Object>();
        readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        PagerAdapter _adapter;
        int _offscreen = 1;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int CurrentItem { get; private set; }
        public int PageMargin { get; set; }

        public int OffscreenPageLimit
        {
            get => _offscreen;
            set
            {
                _offscreen = Math.Max(1, value);
                Populate();
            }
        }

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.Unobserve(DataChanged);
                    _adapter.StartUpdate(this);
                    foreach (var item in _items.ToList())
                        _adapter.DestroyItem(this, item.Key, item.Value);
                    _adapter.FinishUpdate(this);
                    _items.Clear();
                }
                _adapter = value;
                CurrentItem = 0;
                if (value != null)
                {
                    value.Observe(DataChanged);
                    Populate();
                }
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Remove(listener);

        public virtual void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0)
                return;
            item = Math.Max(0, Math.Min(item, _adapter.Count - 1));
            var changed = item != CurrentItem;
            CurrentItem = item;
            Populate();
            foreach (var listener in _listeners.ToArray())
                listener.OnPageScrolled(item, 0, 0);
            if (changed)
                foreach (var listener in _listeners.ToArray())
                    listener.OnPageSelected(item);
        }

        public void SetCurrentItem(int item) => SetCurrentItem(item, true);

        // Device hook: the view of the page at the position (null when the page is not instantiated).
        public Android.Views.View GetPageView(int position)
        {
            if (!_items.TryGetValue(position, out var key))
                return null;
            for (int i = 0; i < ChildCount; i++)
                if (_adapter.IsViewFromObject(GetChildAt(i), key))
                    return GetChildAt(i);
            return null;
        }

        void DataChanged()
        {
            foreach (var item in _items.ToList())
            {
                var pos = _adapter.GetItemPosition(item.Value);
                if (pos == PagerAdapter.PositionUnchanged)
                    continue;
                _items.Remove(item.Key);
                if (pos == PagerAdapter.PositionNone)
                {
                    _adapter.StartUpdate(this);
                    _adapter.DestroyItem(this, item.Key, item.Value);
                    _adapter.FinishUpdate(this);
                }
                else
                    _items[pos] = item.Value;
            }
            if (CurrentItem >= _adapter.Count)
                CurrentItem = Math.Max(0, _adapter.Count - 1);
            Populate();
        }

        void Populate()
        {
            if (_adapter == null)
                return;
            _adapter.StartUpdate(this);
            int first = Math.Max(0, CurrentItem - _offscreen), last = Math.Min(_adapter.Count - 1, CurrentItem + _offscreen);
            foreach (var item in _items.Where(i => i.Key < first || i.Key > last || i.Key >= _adapter.Count).ToList())
            {
                _items.Remove(item.Key);
                _adapter.DestroyItem(this, item.Key, item.Value);
            }
            for (int i = first; i <= last; i++)
                if (!_items.ContainsKey(i))
                    _items[i] = _adapter.InstantiateItem(this, i);
            if (_items.TryGetValue(CurrentItem, out var primary))
                _adapter.SetPrimaryItem(this, CurrentItem, primary);
            _adapter.FinishUpdate(this);
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
    }
}

namespace Android.Support.V4.App
{
    public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager _manager;
        readonly Dictionary<int, Fragment> _fragments = new Dictionary<int, Fragment>();
        FragmentTransaction _transaction;
        Fragment _primary;

        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            _manager = fm;
        }

        protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (_fragments.TryGetValue(position, out var existing))
                return existing;
            var fragment = GetItem(position);
            fragment.SetMenuVisibility(false);
            fragment.UserVisibleHint = false;
            _fragments[position] = fragment;
            (_transaction ??= _manager.BeginTransaction()).Add(container.Id, fragment);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            // No saved state is kept for the removed fragment, unlike the support library.
            _fragments.Remove(position);
            (_transaction ??= _manager.BeginTransaction()).Remove((Fragment)@object);
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = @object as Fragment;
            if (fragment == _primary)
                return;
            if (_primary != null)
            {
                _primary.SetMenuVisibility(false);
                _primary.UserVisibleHint = false;
            }
            if (fragment != null)
            {
                fragment.SetMenuVisibility(true);
                fragment.UserVisibleHint = true;
            }
            _primary = fragment;
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (_transaction == null)
                return;
            var t = _transaction;
            _transaction = null;
            t.CommitNowAllowingStateLoss();
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            // Every permission comes back granted at once, without the dialog the support library
            // shows the user.
            var results = permissions.Select(p => Permission.Granted).ToArray();
            Android.App.Application.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }

        /// <summary>
        /// Always false here, while the support library gives true after the user has denied the
        /// permission once.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
    }

    public class NotificationCompat : Java.Lang.Object
    {
        public class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            public string Text { get; private set; }

            public BigTextStyle BigText(string cs)
            {
                Text = cs;
                return this;
            }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification _notification = new Notification();

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                _notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Text = text;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            /// <summary>
            /// These setters drop their argument, while the support library stores it in the
            /// notification.
            /// </summary>
            public Builder SetTicker(string tickerText) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetStyle(Style style) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetLargeIcon(Bitmap icon) => this;

            public Notification Build() => _notification;
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Always granted here, while the support library reports the real grant state.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;

        public static int GetColor(Context context, int id)
        {
            var raw = context.Resources.GetString(id);
            // The support library reads a color resource; here the string resource is parsed, and
            // anything not starting with # gives 0.
            return raw.StartsWith("#") ? Color.ParseColor(raw) : 0;
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;
        public const int LockModeLockedOpen = 2;

        readonly List<IDrawerListener> _listeners = new List<IDrawerListener>();
        readonly HashSet<Android.Views.View> _open = new HashSet<Android.Views.View>();

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int LockMode { get; private set; }

        public void AddDrawerListener(IDrawerListener listener) => _listeners.Add(listener);
        public void SetDrawerLockMode(int lockMode) => LockMode = lockMode;

        Android.Views.View Drawer(int gravity)
        {
            // The gravity is ignored and the second child is returned, where the support library
            // picks the drawer by its layout gravity.
            for (int i = 1; i < ChildCount; i++)
                return GetChildAt(i);
            return null;
        }

        public bool IsDrawerOpen(Android.Views.View drawer) => drawer != null && _open.Contains(drawer);
        public bool IsDrawerOpen(int drawerGravity) => IsDrawerOpen(Drawer(drawerGravity));
        public void OpenDrawer(int gravity) => OpenDrawer(Drawer(gravity));
        public void CloseDrawer(int gravity) => CloseDrawer(Drawer(gravity));

        // The lock mode stops the user's gestures (the drawer toggle checks it), not the app's own calls.
        public void OpenDrawer(Android.Views.View drawer)
        {
            if (drawer == null || !_open.Add(drawer))
                return;
            foreach (var listener in _listeners.ToArray())
                listener.OnDrawerOpened(drawer);
        }

        public void CloseDrawer(Android.Views.View drawer)
        {
            if (drawer == null || !_open.Remove(drawer))
                return;
            foreach (var listener in _listeners.ToArray())
                listener.OnDrawerClosed(drawer);
        }

        public interface IDrawerListener
        {
            void OnDrawerClosed(Android.Views.View drawerView);
            void OnDrawerOpened(Android.Views.View drawerView);
            void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }
    }

    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        float _downY;

        // The spinner shows while true.
        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        // A finger that pulls the content down shows the spinner and tells the listener.
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
                _downY = ev.Y;
            if (ev.Action != MotionEventActions.Up || ev.Y - _downY < 100)
                return false;
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }

    public abstract class CursorAdapter : BaseAdapter
    {
        protected CursorAdapter(Context context, ICursor c, int flags)
        {
            Context = context;
            Cursor = c;
        }

        protected CursorAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; }
        public ICursor Cursor { get; private set; }
        public override int Count => Cursor?.Count ?? 0;
        public override Java.Lang.Object GetItem(int position) => Cursor != null && Cursor.MoveToPosition(position) ? (Java.Lang.Object)Cursor : null;
        /// <summary>
        /// Column 0 is parsed here, while the support library reads the _id column as a long.
        /// </summary>
        public override long GetItemId(int position) => Cursor != null && Cursor.MoveToPosition(position) && long.TryParse(Cursor.GetString(0), out var id) ? id : 0;

        public virtual void ChangeCursor(ICursor cursor)
        {
            // The old cursor is not closed, unlike the support library's ChangeCursor.
            Cursor = cursor;
            NotifyDataSetChanged();
        }
    }

    public class SimpleCursorAdapter : CursorAdapter
    {
        readonly int _layout;

        public SimpleCursorAdapter(Context context, int layout, ICursor c, string[] from, int[] to, int flags) : base(context, c, flags)
        {
            _layout = layout;
        }

        protected SimpleCursorAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The from and to columns are never bound to views, unlike the support library.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent) =>
            convertView ?? LayoutInflater.From(Context).Inflate(_layout, parent, false);
    }
}
