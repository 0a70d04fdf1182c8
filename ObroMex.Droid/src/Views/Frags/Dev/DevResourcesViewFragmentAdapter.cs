/*
 * Supplies the two developer resource pages to a pager. Both fragments are created once in the
 * constructor and share the given view model as DataContext, and GetItem hands back those same
 * instances by position.
 */
using System.Collections.Generic;
using Android.Support.V4.App;
using ObroMex.Core.ViewModels.Dev;

namespace ObroMex.Droid.Views.Frags.Dev
{
    public class DevResourcesViewFragmentAdapter : FragmentStatePagerAdapter
    {
        readonly ResourcesViewModel _vm;
        private readonly List<Fragment> _views;

        public DevResourcesViewFragmentAdapter(FragmentManager fm, ResourcesViewModel vm) : base(fm)
        {
            _vm = vm;

            var iconsView = System.Activator.CreateInstance(typeof(DevResourcesIconsView)) as DevResourcesIconsView;
            iconsView.DataContext = vm;
            
            var fontsView = System.Activator.CreateInstance(typeof(DevResourcesFontView)) as DevResourcesFontView;
            fontsView.DataContext = vm;

            // The list order sets the positions: 0 is icons and 1 is fonts. Count is therefore 2,
            // and any other position throws from the list indexer.
            _views = new List<Fragment>() {iconsView, fontsView };
        }

        public override int Count => _views.Count;

        public override Fragment GetItem(int position)
        {
            return _views[position];
        }
    }
}
