using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Android.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.Adapters
{
    /// <summary>
    /// Pager adapter whose pages are the items of ItemsSource, each inflated from ItemTemplateId
    /// with the item as its data context. Any change of the items rebuilds the pages.
    /// </summary>
    public class MvxBindablePagerAdapter : PagerAdapter
    {
        private readonly Context _context;
        private readonly IMvxAndroidBindingContext _bindingContext;
        private IEnumerable _itemsSource;
        private int _itemTemplateId;

        public MvxBindablePagerAdapter(Context context)
            : this(context, new MvxAndroidBindingContext(context, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(context))))
        {
        }

        public MvxBindablePagerAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
            _context = context;
            _bindingContext = bindingContext;
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                // The same list again keeps its one subscription and does not rebuild the pages.
                if (ReferenceEquals(_itemsSource, value))
                {
                    return;
                }
                // The old list is unhooked so its later changes stop rebuilding this pager.
                if (_itemsSource is INotifyCollectionChanged oldItems)
                {
                    oldItems.CollectionChanged -= OnItemsSourceCollectionChanged;
                }
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newItems)
                {
                    newItems.CollectionChanged += OnItemsSourceCollectionChanged;
                }
                // GetItemPosition answers PositionNone, so every page is made again from the new
                // items.
                NotifyDataSetChanged();
            }
        }

        public int ItemTemplateId
        {
            get => _itemTemplateId;
            set
            {
                // The same template leaves the pages as they are.
                if (_itemTemplateId == value)
                {
                    return;
                }
                _itemTemplateId = value;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Walks the whole source on every call. A null source gives no pages.
        /// </summary>
        public override int Count => _itemsSource?.Cast<object>().Count() ?? 0;

        /// <summary>
        /// InstantiateItem returns the page view itself as the key, so only identity matters.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object obj) => view == obj;

        /// <summary>
        /// No page is kept across a change, so the pager instantiates them all again.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object obj) => PositionNone;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // A null source or a position past the end gives a page bound to null.
            var source = _itemsSource?.Cast<object>().ElementAtOrDefault(position);
            // No view is passed in, so a new PageView is always made here.
            var view = GetBindableView(null, source, container, ItemTemplateId);
            container.AddView(view);
            return view;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj)
        {
            var view = (View)obj;
            // Bindings are cleared after removal so the dropped page stops following its item.
            container.RemoveView(view);
            (view as IMvxBindingContextOwner)?.BindingContext.ClearAllBindings();
        }

        /// <summary>
        /// A page view made from the template, or the given one when it came from the same template.
        /// </summary>
        protected virtual View GetBindableView(View convertView, object source, ViewGroup parent, int templateId)
        {
            if (convertView is PageView page && page.TemplateId == templateId)
            {
                page.BindingContext.DataContext = source;
                return page;
            }
            return new PageView(_context, _bindingContext.LayoutInflaterHolder, source, parent, templateId);
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();

        /// <summary>
        /// Frame that holds one inflated template and owns its binding context, so DestroyItem can
        /// clear the bindings.
        /// </summary>
        private class PageView : FrameLayout, IMvxBindingContextOwner
        {
            public PageView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object source, ViewGroup parent, int templateId)
                : base(context)
            {
                TemplateId = templateId;
                var bindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder);
                BindingContext = bindingContext;
                // The parent only supplies layout parameters (attach is false); the view goes into
                // this frame.
                AddView(bindingContext.BindingInflate(templateId, parent, false));
                bindingContext.DataContext = source;
            }

            public int TemplateId { get; }

            public IMvxBindingContext BindingContext { get; set; }
        }
    }
}
