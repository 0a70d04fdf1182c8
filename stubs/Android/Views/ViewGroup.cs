// Stand-in for the Android platform's view groups and inflater (Android.Views): children, layout params,
// and layouts looked up through a host resolver.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => _children.Count;
        public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;
        public bool ClipChildren { get; private set; } = true;

        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1, child.LayoutParameters);
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters);
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call RemoveView() on the child's parent first.");
            child.LayoutParameters = @params ?? child.LayoutParameters ?? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            // An index past the end appends in this stub, unlike Android, which throws
            // IndexOutOfBoundsException; a negative index appends in both.
            if (index < 0 || index > _children.Count)
                _children.Add(child);
            else
                _children.Insert(index, child);
            child.Parent = this;
            child.MergeObserver();
            if (IsAttachedToWindow)
                child.DispatchAttached();
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(child, this));
        }

        public virtual void RemoveView(View view)
        {
            var index = _children.IndexOf(view);
            if (index >= 0)
                RemoveViewAt(index);
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = _children[index];
            _children.RemoveAt(index);
            if (child.IsFocused)
                child.ClearFocus();
            child.DispatchDetached();
            child.Parent = null;
            ScheduleLayout();
        }

        public virtual void RemoveAllViews()
        {
            while (_children.Count > 0)
                RemoveViewAt(_children.Count - 1);
        }

        internal void MoveToFront(View child)
        {
            if (_children.Remove(child))
                _children.Add(child);
        }

        public void ClearDisappearingChildren()
        {
        }

        public void SetClipChildren(bool clipChildren) => ClipChildren = clipChildren;
        /// <summary>
        /// The flag is dropped in this stub, unlike Android, which stores it.
        /// </summary>
        public void SetClipToPadding(bool clipToPadding)
        {
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>
        /// Touches never reach the children in this stub: a group only handles them itself, unlike
        /// Android, which hit-tests and hands the event to the child under the touch.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e) => OnInterceptTouchEvent(e) ? OnTouchEvent(e) : base.DispatchTouchEvent(e);

        public override View FindFocus()
        {
            foreach (var child in _children)
            {
                var focused = child.FindFocus();
                if (focused != null)
                    return focused;
            }
            return base.FindFocus();
        }

        internal override void AddFocusables(List<View> list)
        {
            if (Visibility != ViewStates.Visible)
                return;
            if (DescendantFocusability != DescendantFocusability.AfterDescendants)
                base.AddFocusables(list);
            if (DescendantFocusability != DescendantFocusability.BlockDescendants)
                foreach (var child in _children)
                    child.AddFocusables(list);
            if (DescendantFocusability == DescendantFocusability.AfterDescendants)
                base.AddFocusables(list);
        }

        internal override View FindViewTraversal(int id)
        {
            if (id == Id)
                return this;
            foreach (var child in _children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            var found = base.FindViewWithTagTraversal(tag);
            for (int i = 0; found == null && i < _children.Count; i++)
                found = _children[i].FindViewWithTagTraversal(tag);
            return found;
        }

        internal override void DispatchAttached()
        {
            base.DispatchAttached();
            foreach (var child in _children.ToArray())
                child.DispatchAttached();
        }

        internal override void DispatchDetached()
        {
            foreach (var child in _children.ToArray())
                child.DispatchDetached();
            base.DispatchDetached();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m)
                    SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }

        public class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View child, View parent)
            {
                Child = child;
                Parent = parent;
            }

            public View Child { get; }
            public View Parent { get; }
        }

    }

    public class LayoutInflater : Java.Lang.Object
    {
        // Device hook: builds the view tree of a layout resource (this inflater, layout id, parent for layout
        // params); it should create each element through Factory when one is set. Without it: an empty FrameLayout.
        public static Func<LayoutInflater, int, ViewGroup, View> Resolver;

        protected internal LayoutInflater(Context context)
        {
            Context = context;
        }

        protected LayoutInflater(LayoutInflater original, Context newContext) : this(newContext)
        {
            Factory = original?.Factory;
        }

        public Context Context { get; }
        public IFactory Factory { get; private set; }

        public void SetFactory(IFactory factory) => Factory = factory;

        public static LayoutInflater From(Context context) => (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

        public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(this, newContext);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Resolver?.Invoke(this, resource, root) ?? new FrameLayout(Context);
            view.FinishInflate();
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        public interface IFactory
        {
            View OnCreateView(string name, Context context, IAttributeSet attrs);
        }
    }
}
