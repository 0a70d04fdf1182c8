// Stand-in for the Android platform's adapter views (Android.Widget): lists build their rows from the adapter
// (on a posted layout pass) and raise item click/selection events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        int ViewTypeCount { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }
        public virtual int ViewTypeCount => 1;
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public virtual int GetItemViewType(int position) => 0;
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        /// <summary>
        /// Null and duplicate observers are accepted here, and removing one that was never
        /// registered does nothing. Android's DataSetObservable throws in all three cases.
        /// </summary>
        public virtual void RegisterDataSetObserver(DataSetObserver observer) => _observers.Add(observer);
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);

        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in _observers.ToArray())
                observer.OnChanged();
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal abstract IAdapter RawAdapter { get; }
        public int SelectedItemPosition { get; private set; } = InvalidPosition;
        public int Count => RawAdapter?.Count ?? 0;

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
                return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public virtual void SetSelection(int position)
        {
            if (position == SelectedItemPosition)
                return;
            SelectedItemPosition = position;
            // The event's view is always null here; Android passes the selected row's view.
            if (position >= 0 && position < Count)
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, RawAdapter.GetItemId(position)));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T _adapter;
        Observer _observer;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal override IAdapter RawAdapter => _adapter;

        public virtual T Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null && _observer != null)
                    _adapter.UnregisterDataSetObserver(_observer);
                _adapter = value;
                if (value != null)
                    value.RegisterDataSetObserver(_observer ??= new Observer(this));
                DataChanged();
            }
        }

        internal virtual void DataChanged()
        {
        }

        sealed class Observer : DataSetObserver
        {
            readonly AdapterView<T> _owner;
            public Observer(AdapterView<T> owner) { _owner = owner; }
            public override void OnChanged() => _owner.DataChanged();
        }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        bool _layoutPending;
        bool _waitsForWindow;

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (_waitsForWindow)
                DataChanged();
        }

        protected AbsListView(Context context) : base(context)
        {
        }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // The rows are rebuilt from the adapter on a posted layout pass, as a phone would lay them out.
        internal override void DataChanged()
        {
            if (_layoutPending)
                return;
            _layoutPending = true;
            App.Application.Post(() =>
            {
                _layoutPending = false;
                // A list off the window is laid out when it is on one.
                _waitsForWindow = !IsAttachedToWindow;
                if (_waitsForWindow)
                    return;
                var recycled = new List<View>();
                for (int i = 0; i < ChildCount; i++)
                    recycled.Add(GetChildAt(i));
                RemoveAllViews();
                var adapter = Adapter;
                // Every position's row is built and added here, whereas Android's list views build
                // only the rows on screen.
                for (int i = 0; adapter != null && i < adapter.Count; i++)
                {
                    // An old child is passed back as convertView only when there is a single view
                    // type. Android recycles rows per view type instead.
                    var old = i < recycled.Count && adapter.ViewTypeCount == 1 ? recycled[i] : null;
                    var row = adapter.GetView(i, old, this);
                    if (row == null)
                        continue;
                    if (row.Parent is ViewGroup p)
                        p.RemoveView(row);
                    AddView(row);
                }
            });
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int DividerHeight { get; set; }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context)
        {
        }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public GridView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int NumColumns { get; set; } = 1;
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context)
        {
        }

        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // As on a phone, the selection follows new data on a posted layout pass, after the code that set the data has run.
        internal override void DataChanged() => App.Application.Post(() =>
        {
            if (SelectedItemPosition >= Count)
                SetSelection(Count > 0 ? Count - 1 : InvalidPosition);
            else if (SelectedItemPosition < 0 && Count > 0)
                SetSelection(0);
        });
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }
    }
}
