using System.Collections;
using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using ObroMex.Droid.Adapters;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.CustomControls.Pager
{
    /// <summary>
    /// ViewPager with a bindable ItemsSource. The pages come from its MvxBindablePagerAdapter, which
    /// gets the items and the layout's MvxItemTemplate whenever it is set, before or after binding.
    /// </summary>
    public class BindableViewPager : ViewPager
    {
        private readonly int _itemTemplateId;
        private IEnumerable _itemsSource;

        public BindableViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Read once from the layout's MvxItemTemplate attribute.
            _itemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                // The items are kept, so an adapter set later still receives them.
                _itemsSource = value;
                if (Adapter is MvxBindablePagerAdapter adapter)
                {
                    adapter.ItemsSource = value;
                }
            }
        }

        /// <summary>
        /// This hides the base property with new, so an adapter set through a plain ViewPager
        /// reference skips this setter.
        /// </summary>
        public new PagerAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                if (value is MvxBindablePagerAdapter adapter)
                {
                    // A template already set on the adapter wins; 0 means none was set.
                    if (adapter.ItemTemplateId == 0)
                    {
                        adapter.ItemTemplateId = _itemTemplateId;
                    }
                    // A null ItemsSource here leaves the adapter's own items in place.
                    adapter.ItemsSource = _itemsSource ?? adapter.ItemsSource;
                }
                // Items and template are set before the pager sees the adapter, so its first Count
                // is already right.
                base.Adapter = value;
            }
        }
    }
}
