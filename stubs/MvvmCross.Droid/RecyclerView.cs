// Stand-in for MvvmCross's RecyclerView support (bound recycler view, adapter and view holder): only the members ObroMex calls.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using Recycler = Android.Support.V7.Widget.RecyclerView;

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    public class MvxRecyclerView : Recycler
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            var adapter = new MvxRecyclerAdapter(null);
            adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            SetLayoutManager(new global::Android.Support.V7.Widget.LinearLayoutManager(context));
            Adapter = adapter;
        }

        protected MvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Setting another Mvx adapter keeps the items, template and item commands of the previous one.
        public MvxRecyclerAdapter Adapter
        {
            get => GetAdapter() as MvxRecyclerAdapter;
            set
            {
                var old = Adapter;
                if (old != null && value != null && !ReferenceEquals(old, value))
                {
                    value.ItemTemplateId = value.ItemTemplateId != 0 ? value.ItemTemplateId : old.ItemTemplateId;
                    value.ItemClick = value.ItemClick ?? old.ItemClick;
                    value.ItemsSource = value.ItemsSource ?? old.ItemsSource;
                }

                SetAdapter(value);
            }
        }

        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => Adapter?.ItemTemplateId ?? 0;
            set => Adapter.ItemTemplateId = value;
        }

        public ICommand ItemClick
        {
            get => Adapter?.ItemClick;
            set => Adapter.ItemClick = value;
        }
    }

    // One view holder per row, built from the item template (the view type is the template's layout id).
    public class MvxRecyclerAdapter : Recycler.Adapter
    {
        private IEnumerable _itemsSource;
        private INotifyCollectionChanged _subscribed;

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            BindingContext = bindingContext ?? MvxAndroidBindingContextHelpers.Current
                ?? new MvxAndroidBindingContext(null, new MvxLazyLayoutInflaterHolder(() => LayoutInflater.From(global::Android.App.Application.Context)));
        }

        protected MvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected IMvxAndroidBindingContext BindingContext { get; }

        public int ItemTemplateId { get; set; }

        public ICommand ItemClick { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (ReferenceEquals(_itemsSource, value))
                {
                    return;
                }

                if (_subscribed != null)
                {
                    _subscribed.CollectionChanged -= OnCollectionChanged;
                }

                _itemsSource = value;
                _subscribed = value as INotifyCollectionChanged;
                if (_subscribed != null)
                {
                    _subscribed.CollectionChanged += OnCollectionChanged;
                }

                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Any change to the collection redraws the whole list in this stub. MvvmCross's adapter
        /// instead reports the inserted, removed, moved or replaced range, so row animations and
        /// kept scroll positions differ from it.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Mvx.IoCProvider.TryResolve(out IMvxMainThreadAsyncDispatcher dispatcher) && dispatcher != null)
            {
                dispatcher.ExecuteOnMainThreadAsync(NotifyDataSetChanged);
            }
            else
            {
                NotifyDataSetChanged();
            }
        }

        public override int ItemCount => _itemsSource?.Cast<object>().Count() ?? 0;

        internal object GetItem(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

        public override int GetItemViewType(int position) => ItemTemplateId;

        public override Recycler.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new MvxRecyclerViewHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext);
        }

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            return bindingContext.BindingInflate(viewType, parent, false);
        }

        public override void OnBindViewHolder(Recycler.ViewHolder holder, int position)
        {
            if (holder is MvxRecyclerViewHolder bound)
            {
                bound.Click = ItemClick;
                bound.DataContext = GetItem(position);
            }
        }

        public override void OnViewAttachedToWindow(Java.Lang.Object holder)
        {
            base.OnViewAttachedToWindow(holder);
            (holder as MvxRecyclerViewHolder)?.OnAttachedToWindow();
        }

        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            (holder as MvxRecyclerViewHolder)?.OnDetachedFromWindow();
            base.OnViewDetachedFromWindow(holder);
        }
    }

    // A row: its item view with its own binding context; a tap runs the adapter's ItemClick with the row's item.
    public class MvxRecyclerViewHolder : Recycler.ViewHolder, IMvxBindingContextOwner
    {
        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView)
        {
            BindingContext = context;
            itemView.Click += OnItemViewClick;
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        internal ICommand Click { get; set; }

        private void OnItemViewClick(object sender, EventArgs e)
        {
            var command = Click;
            if (command != null && command.CanExecute(DataContext))
            {
                command.Execute(DataContext);
            }
        }

        public virtual void OnAttachedToWindow()
        {
        }

        public virtual void OnDetachedFromWindow()
        {
        }
    }
}
