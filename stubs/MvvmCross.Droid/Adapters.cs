// Stand-in for MvvmCross's Android list adapters (item views bound to the items of an ItemsSource): only the members ObroMex calls.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    public interface IMvxAdapter : IListAdapter, ISpinnerAdapter
    {
        int ItemTemplateId { get; set; }
        int DropDownItemTemplateId { get; set; }
        IEnumerable ItemsSource { get; set; }
        object GetRawItem(int position);
        int GetPosition(object item);
        void NotifyDataSetChanged();
    }

    // Builds one bound item view per item of ItemsSource from the item template, and follows the collection's changes.
    public class MvxAdapter : BaseAdapter, IMvxAdapter
    {
        private IEnumerable _itemsSource;
        private INotifyCollectionChanged _subscribed;

        public MvxAdapter(Context context) : this(context, MvxAndroidBindingContextHelpers.Current)
        {
        }

        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
            Context = context;
            BindingContext = bindingContext ?? new MvxAndroidBindingContext(context, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(context)));
        }

        protected MvxAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected Context Context { get; }

        protected IMvxAndroidBindingContext BindingContext { get; }

        public int ItemTemplateId { get; set; }

        public int DropDownItemTemplateId { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                // Setting the same collection again never reloads here. MvvmCross reloads in that
                // case when ReloadOnAllItemsSourceSets is true.
                if (ReferenceEquals(_itemsSource, value))
                {
                    return;
                }

                if (_subscribed != null)
                {
                    _subscribed.CollectionChanged -= OnItemsSourceCollectionChanged;
                }

                _itemsSource = value;
                _subscribed = value as INotifyCollectionChanged;
                if (_subscribed != null)
                {
                    // This is a strong subscription, so the collection keeps this adapter alive
                    // until ItemsSource is replaced. MvvmCross subscribes weakly.
                    _subscribed.CollectionChanged += OnItemsSourceCollectionChanged;
                }

                NotifyDataSetChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Mvx.IoCProvider.TryResolve(out IMvxMainThreadAsyncDispatcher dispatcher) && dispatcher != null)
            {
                dispatcher.ExecuteOnMainThreadAsync(() => NotifyDataSetChanged(e));
            }
            else
            {
                NotifyDataSetChanged(e);
            }
        }

        internal virtual void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();

        public override int Count => ItemsSource?.Cast<object>().Count() ?? 0;

        public virtual object GetRawItem(int position) => ItemsSource?.Cast<object>().ElementAtOrDefault(position);

        public virtual int GetPosition(object item)
        {
            var index = 0;
            foreach (var candidate in ItemsSource ?? Enumerable.Empty<object>())
            {
                if (Equals(candidate, item))
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        public override Java.Lang.Object GetItem(int position) => new MvxJavaContainer(GetRawItem(position));

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent, ItemTemplateId);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent, DropDownItemTemplateId != 0 ? DropDownItemTemplateId : ItemTemplateId);
        }

        protected virtual View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            return ItemsSource == null ? null : GetBindableView(convertView, GetRawItem(position), parent, templateId);
        }

        // Reuses convertView when it was built from the same template; without a template the item's text is shown.
        protected virtual View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            if (templateId == 0)
            {
                var text = convertView as TextView ?? new TextView(parent?.Context ?? Context);
                text.Text = dataContext?.ToString() ?? string.Empty;
                return text;
            }

            if (convertView is MvxListItemView itemView && itemView.TemplateId == templateId)
            {
                itemView.DataContext = dataContext;
                return itemView;
            }

            return new MvxListItemView(parent?.Context ?? Context, BindingContext.LayoutInflaterHolder, dataContext, parent, templateId);
        }
    }

    public class MvxAdapterWithChangedEvent : MvxAdapter
    {
        public MvxAdapterWithChangedEvent(Context context) : base(context)
        {
        }

        public MvxAdapterWithChangedEvent(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }

        protected MvxAdapterWithChangedEvent(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal event EventHandler<NotifyCollectionChangedEventArgs> DataSetChanged;

        internal override void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
        {
            base.NotifyDataSetChanged(e);
            DataSetChanged?.Invoke(this, e);
        }
    }

    // The adapter of an auto-complete view: its rows are the ItemsSource (which the view model filters from
    // PartialText), less the items for which FilterPredicate(item, PartialText) is true.
    public class MvxFilteringAdapter : MvxAdapter
    {
        public MvxFilteringAdapter(Context context) : base(context)
        {
        }

        public Func<object, string, bool> FilterPredicate { get; set; }

        internal string PartialText { get; set; }

        private IEnumerable Rows
        {
            get
            {
                var items = ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>();
                var predicate = FilterPredicate;
                return predicate == null ? items : items.Where(item => !predicate(item, PartialText ?? string.Empty));
            }
        }

        public override int Count => Rows.Cast<object>().Count();

        public override object GetRawItem(int position) => Rows.Cast<object>().ElementAtOrDefault(position);
    }

    // A row: the inflated item template with its own binding context whose DataContext is the item.
    internal class MvxListItemView : FrameLayout, IMvxBindingContextOwner
    {
        public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, ViewGroup parent, int templateId) : base(context)
        {
            TemplateId = templateId;
            BindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder);
            var content = ((IMvxAndroidBindingContext)BindingContext).BindingInflate(templateId, parent, false);
            AddView(content);
            DataContext = dataContext;
        }

        public int TemplateId { get; }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }
    }

    // An item of an Mvx adapter handed to platform code that expects a Java object.
    internal sealed class MvxJavaContainer : Java.Lang.Object
    {
        public MvxJavaContainer(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public override string ToString() => Value?.ToString() ?? string.Empty;
    }
}
