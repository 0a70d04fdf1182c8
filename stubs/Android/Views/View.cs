// Stand-in for the Android platform's view tree (Android.Views): views hold their state and raise their
// events; measuring and drawing do nothing.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130
    }

    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2
    }

    public enum DescendantFocusability
    {
        BeforeDescendants = 0x20000,
        AfterDescendants = 0x40000,
        BlockDescendants = 0x60000
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestLayout();
    }

    public class View : Java.Lang.Object
    {
        ViewStates _visibility;
        bool _enabled = true;
        bool _focused;
        IOnClickListener _clickListener;
        IOnTouchListener _touchListener;
        ViewTreeObserver _observer;
        List<Action> _pending;
        Token _token;
        bool _inflated;
        bool _layoutPosted;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; private set; }
        public Content.Res.Resources Resources => Context?.Resources ?? Content.Res.Resources.System;
        public virtual int Id { get; set; } = -1;
        public virtual Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool IsAttachedToWindow { get; private set; }
        public IBinder WindowToken => IsAttachedToWindow ? RootView._token ??= new Token() : null;
        public View RootView => Parent is View p ? p.RootView : this;

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility == value)
                    return;
                _visibility = value;
                // Only this view's OnVisibilityChanged runs; unlike Android, its descendants are
                // not told of the change.
                OnVisibilityChanged(this, value);
                ScheduleLayout();
            }
        }

        public virtual bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        public virtual bool Selected { get; set; }
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool IsFocused => _focused;
        public bool SaveEnabled { get; set; } = true;
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool NestedScrollingEnabled { get; set; }
        public float Alpha { get; set; } = 1f;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float Rotation { get; set; }
        public Drawable Background { get; set; }
        public Animations.Animation Animation { get; private set; }
        public LayerType LayerType { get; private set; }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidthAndState { get; private set; }
        public int MeasuredHeightAndState { get; private set; }
        public int MeasuredWidth => MeasuredWidthAndState & 0xffffff;
        public int MeasuredHeight => MeasuredHeightAndState & 0xffffff;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public float GetX() => Left + TranslationX;
        public float GetY() => Top + TranslationY;
        public void SetY(float y) => TranslationY = y - Top;

        public ViewTreeObserver ViewTreeObserver
        {
            get
            {
                var root = RootView;
                return root._observer ??= new ViewTreeObserver();
            }
        }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<TouchEventArgs> Touch;

        public void SetOnClickListener(IOnClickListener listener)
        {
            _clickListener = listener;
            Clickable = true;
        }

        public void SetOnTouchListener(IOnTouchListener listener) => _touchListener = listener;

        public virtual bool PerformClick()
        {
            var handled = _clickListener != null || Click != null;
            _clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            var args = new LongClickEventArgs(LongClick != null);
            LongClick?.Invoke(this, args);
            return args.Handled;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_touchListener != null && _touchListener.OnTouch(this, e))
                return true;
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                    return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (Enabled && Clickable && e.Action == MotionEventActions.Up)
                return PerformClick();
            return Clickable;
        }

        public bool RequestFocus()
        {
            // A disabled view can still take focus in this stub, unlike Android, where only an
            // enabled view can.
            if (!Focusable && !FocusableInTouchMode || Visibility != ViewStates.Visible)
                return false;
            if (!_focused)
            {
                RootView.FindFocus()?.ClearFocus();
                SetFocused(true);
            }
            return true;
        }

        public bool RequestFocusFromTouch() => RequestFocus();

        public virtual void ClearFocus()
        {
            if (_focused)
                SetFocused(false);
        }

        void SetFocused(bool value)
        {
            _focused = value;
            OnFocusChanged(value, FocusSearchDirection.Forward, null);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, value));
        }

        public virtual View FindFocus() => _focused ? this : null;

        public virtual IList<View> GetFocusables(FocusSearchDirection direction)
        {
            var list = new List<View>();
            AddFocusables(list);
            return list;
        }

        internal virtual void AddFocusables(List<View> list)
        {
            if (Focusable && Visibility == ViewStates.Visible)
                list.Add(this);
        }

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);

        internal virtual View FindViewTraversal(int id) => id == Id ? this : null;
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => tag != null && tag.Equals(Tag) ? this : null;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public virtual void SetBackgroundResource(int resid) => Background = Drawable.FromResource(resid);
        /// <summary>
        /// The paint is ignored and only the type is kept, unlike Android, which uses the paint for
        /// the layer.
        /// </summary>
        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;
        /// <summary>
        /// The length is dropped in this stub, unlike Android, which stores it.
        /// </summary>
        public void SetFadingEdgeLength(int length)
        {
        }

        /// <summary>
        /// The animation is only stored and never runs, unlike Android, which starts it on the next
        /// draw.
        /// </summary>
        public void StartAnimation(Animations.Animation animation)
        {
            Animation = animation;
        }

        public void BringToFront()
        {
            if (Parent is ViewGroup group)
                group.MoveToFront(this);
        }

        /// <summary>
        /// Only layout positions and translations up the parent chain are summed; unlike Android,
        /// the window's own offset and scroll positions are left out.
        /// </summary>
        public void GetLocationOnScreen(int[] location)
        {
            float x = 0, y = 0;
            for (View v = this; v != null; v = v.Parent as View)
            {
                x += v.GetX();
                y += v.GetY();
            }
            location[0] = (int)x;
            location[1] = (int)y;
        }

        public void Invalidate()
        {
        }

        public virtual void RequestLayout() => ScheduleLayout();

        // As a window's view root does: a change to a shown tree posts one layout pass for the next frame, which calls
        // the tree's global-layout listeners (nothing is measured).
        internal void ScheduleLayout()
        {
            var root = RootView;
            if (!root.IsAttachedToWindow || root._layoutPosted)
                return;
            root._layoutPosted = true;
            Application.Post(() =>
            {
                root._layoutPosted = false;
                if (root.IsAttachedToWindow)
                    root.ViewTreeObserver.DispatchOnGlobalLayout();
            });
        }

        public bool Post(Action action)
        {
            Application.Post(action);
            return true;
        }

        public bool Post(Java.Lang.IRunnable action) => Post(action.Run);

        /// <summary>
        /// OnMeasure is called every time and its result is not checked, unlike Android, which
        /// caches measurements and throws if OnMeasure never calls SetMeasuredDimension.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        public void Layout(int l, int t, int r, int b)
        {
            int oldW = Width, oldH = Height;
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            if (oldW != Width || oldH != Height)
                OnSizeChanged(Width, Height, oldW, oldH);
            OnLayout(changed, l, t, r, b);
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidthAndState = measuredWidth;
            MeasuredHeightAndState = measuredHeight;
        }

        /// <summary>
        /// The spec's size is taken even for an unspecified spec, where Android falls back to the
        /// suggested minimum size.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public virtual void Draw(Canvas canvas) => OnDraw(canvas);

        protected virtual void OnFinishInflate()
        {
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        protected virtual void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility)
        {
        }

        protected virtual void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
        }

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
        }

        protected virtual void OnConfigurationChanged(Content.Res.Configuration newConfig)
        {
        }

        public virtual void DispatchConfigurationChanged(Content.Res.Configuration newConfig)
        {
            OnConfigurationChanged(newConfig);
            if (this is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    group.GetChildAt(i).DispatchConfigurationChanged(newConfig);
        }

        // Called bottom-up over a freshly inflated tree (once per view), as the inflater does on a phone.
        internal void FinishInflate()
        {
            if (_inflated)
                return;
            _inflated = true;
            if (this is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    group.GetChildAt(i).FinishInflate();
            OnFinishInflate();
        }

        internal virtual void DispatchAttached()
        {
            if (IsAttachedToWindow)
                return;
            IsAttachedToWindow = true;
            OnAttachedToWindow();
            ScheduleLayout();
            if (_pending != null)
            {
                var pending = _pending;
                _pending = null;
                pending.ForEach(a => Post(a));
            }
        }

        internal virtual void DispatchDetached()
        {
            if (!IsAttachedToWindow)
                return;
            IsAttachedToWindow = false;
            OnDetachedFromWindow();
        }

        internal void MergeObserver()
        {
            if (_observer != null && Parent != null)
            {
                ViewTreeObserver.Merge(_observer);
                _observer = null;
            }
        }

        sealed class Token : Java.Lang.Object, IBinder
        {
        }

        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & ~(0x3 << 30);
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool handled, bool hasFocus)
            {
                Handled = handled;
                HasFocus = hasFocus;
            }

            public bool Handled { get; set; }
            public bool HasFocus { get; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }


    public class ViewTreeObserver : Java.Lang.Object
    {
        readonly List<IOnGlobalLayoutListener> _globalLayout = new List<IOnGlobalLayoutListener>();

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Add(listener);
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Remove(listener);

        public void DispatchOnGlobalLayout()
        {
            foreach (var listener in _globalLayout.ToArray())
                listener.OnGlobalLayout();
        }

        internal void Merge(ViewTreeObserver other) => _globalLayout.AddRange(other._globalLayout);

        public interface IOnGlobalLayoutListener
        {
            void OnGlobalLayout();
        }
    }
}
