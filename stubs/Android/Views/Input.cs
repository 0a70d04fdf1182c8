// Stand-in for the Android platform's input, menus and animations (Android.Views, Android.Views.Animations,
// Android.Views.InputMethods, Android.Animation): menus hold their items; animations jump to their end state.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Java.Lang;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Left = 3,
        Right = 5,
        Top = 48,
        Bottom = 80,
        CenterVertical = 16,
        CenterHorizontal = 1,
        Center = 17,
        Start = 8388611,
        End = 8388613
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public class MotionEvent : Java.Lang.Object
    {
        MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            RawX = X = x;
            RawY = Y = y;
        }

        public MotionEventActions Action { get; }
        public float X { get; }
        public float Y { get; }
        public float RawX { get; }
        public float RawY { get; }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
    }

    public enum Keycode
    {
        Back = 4,
        Enter = 66
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener _listener;
        MotionEvent _down, _last;

        public GestureDetector(Context context, IOnGestureListener listener)
        {
            _listener = listener;
        }

        /// <summary>
        /// Any Move between Down and Up rules out a tap and every Move scrolls; Android uses a
        /// touch slop for both and also reports long presses and flings.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _down = _last = e;
                    return _listener.OnDown(e);
                case MotionEventActions.Move when _down != null:
                    var handled = _listener.OnScroll(_down, e, _last.X - e.X, _last.Y - e.Y);
                    _last = e;
                    return handled;
                case MotionEventActions.Up when _down != null && _down == _last:
                    _down = null;
                    return _listener.OnSingleTapUp(e);
                default:
                    _down = null;
                    return false;
            }
        }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            bool OnSingleTapUp(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
        }
    }

    [Flags]
    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2
    }

    public interface IMenu
    {
        int Size();
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        void Clear();
        void Close();
    }

    public interface ISubMenu : IMenu
    {
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        ICharSequence TitleFormatted { get; }
        Drawable Icon { get; }
        bool IsVisible { get; }
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
        View ActionView { get; }
        bool IsActionViewExpanded { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(ICharSequence title);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetActionView(View view);
        IMenuItem SetOnActionExpandListener(IMenuItemOnActionExpandListener listener);
        IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum);
        bool ExpandActionView();
        bool CollapseActionView();
    }

    public interface IMenuItemOnActionExpandListener
    {
        bool OnMenuItemActionExpand(IMenuItem item);
        bool OnMenuItemActionCollapse(IMenuItem item);
    }

    // An options menu as built by MenuInflater and by code: items in order, each with its sub-menu.
    internal sealed class Menu : Java.Lang.Object, ISubMenu
    {
        readonly List<Item> _items = new List<Item>();

        public int Size() => _items.Count;
        public IMenuItem Add(string title) => Add(0, 0, 0, title);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new Item(groupId, itemId, order, title);
            var at = _items.FindLastIndex(i => i.Order <= order) + 1;
            _items.Insert(at, item);
            return item;
        }

        public IMenuItem FindItem(int id)
        {
            foreach (var item in _items)
            {
                if (item.ItemId == id)
                    return item;
                var inner = item.HasSubMenu ? item.SubMenu.FindItem(id) : null;
                if (inner != null)
                    return inner;
            }
            return null;
        }

        public IMenuItem GetItem(int index) => _items[index];
        public void Clear() => _items.Clear();
        public void Close()
        {
        }

        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = (Item)Add(groupId, itemId, order, title);
            item.Sub = new Menu();
            return item.Sub;
        }

        sealed class Item : Java.Lang.Object, IMenuItem
        {
            IMenuItemOnActionExpandListener _expand;
            bool _expanded;

            public Item(int groupId, int itemId, int order, string title)
            {
                GroupId = groupId;
                ItemId = itemId;
                Order = order;
                TitleFormatted = new Java.Lang.String(title ?? string.Empty);
            }

            public Menu Sub;
            public int ItemId { get; }
            public int GroupId { get; }
            public int Order { get; }
            public ICharSequence TitleFormatted { get; private set; }
            public Drawable Icon { get; private set; }
            public bool IsVisible { get; private set; } = true;
            public bool HasSubMenu => Sub != null;
            public ISubMenu SubMenu => Sub;
            public View ActionView { get; private set; }
            public bool IsActionViewExpanded => _expanded;
            public ShowAsAction ShowAsAction { get; private set; }

            public IMenuItem SetTitle(string title) => SetTitle(new Java.Lang.String(title ?? string.Empty));

            public IMenuItem SetTitle(ICharSequence title)
            {
                TitleFormatted = title;
                return this;
            }

            public IMenuItem SetIcon(Drawable icon)
            {
                Icon = icon;
                return this;
            }

            public IMenuItem SetIcon(int iconRes) => SetIcon(Drawable.FromResource(iconRes));

            public IMenuItem SetVisible(bool visible)
            {
                IsVisible = visible;
                return this;
            }

            public IMenuItem SetActionView(View view)
            {
                ActionView = view;
                return this;
            }

            public IMenuItem SetOnActionExpandListener(IMenuItemOnActionExpandListener listener)
            {
                _expand = listener;
                return this;
            }

                public IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum)
            {
                ShowAsAction = actionEnum;
                return this;
            }

            public bool ExpandActionView()
            {
                if (_expanded || ActionView == null || _expand?.OnMenuItemActionExpand(this) == false)
                    return false;
                return _expanded = true;
            }

            public bool CollapseActionView()
            {
                if (!_expanded || _expand?.OnMenuItemActionCollapse(this) == false)
                    return false;
                _expanded = false;
                return true;
            }

            public override string ToString() => TitleFormatted?.ToString();
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        // Device hook: fills a menu from a menu resource (this inflater, menu id, menu to fill).
        public static Action<MenuInflater, int, IMenu> Resolver;

        public MenuInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>
        /// With no Resolver the menu stays unchanged, whereas Android always inflates the resource.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu) => Resolver?.Invoke(this, menuRes, menu);
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public int ResourceId { get; internal set; }
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) => new Animation { ResourceId = id };
    }

    public interface IInterpolator : Android.Animation.ITimeInterpolator
    {
    }

    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => (float)(Math.Cos((input + 1) * Math.PI) / 2.0) + 0.5f;
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6
    }

    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsSoftInputShown { get; private set; }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            IsSoftInputShown = view != null;
            return IsSoftInputShown;
        }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            var was = IsSoftInputShown;
            IsSoftInputShown = false;
            return was;
        }
    }
}

namespace Android.Animation
{
    public interface ITimeInterpolator
    {
        float GetInterpolation(float input);
    }

    public abstract class Animator : Java.Lang.Object
    {
        public long StartDelay { get; set; }
        public ITimeInterpolator Interpolator { get; private set; }

        public virtual void SetInterpolator(ITimeInterpolator value) => Interpolator = value;

        public event EventHandler AnimationEnd;

        /// <summary>
        /// Jumps to the end state and raises AnimationEnd at once, ignoring StartDelay, Duration
        /// and the interpolator, whereas Android animates over time.
        /// </summary>
        public virtual void Start()
        {
            Apply();
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void Apply()
        {
        }
    }

    public class ObjectAnimator : Animator
    {
        object _target;
        string _property;
        float[] _values;

        public long Duration { get; private set; } = 300;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) =>
            new ObjectAnimator { _target = target, _property = propertyName, _values = values };

        public ObjectAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        internal override void Apply()
        {
            var prop = _target?.GetType().GetProperty(_property);
            if (prop != null && prop.CanWrite && prop.PropertyType == typeof(float) && _values.Length > 0)
                prop.SetValue(_target, _values[_values.Length - 1]);
        }
    }

    public class AnimatorSet : Animator
    {
        readonly List<Animator> _items = new List<Animator>();

        public void PlayTogether(params Animator[] items) => _items.AddRange(items);

        internal override void Apply()
        {
            foreach (var item in _items)
                item.Start();
        }
    }
}
