/*
 * Builds the pages of the working-list pager: up to two fragments, each created once and only when
 * its view model on MainWorkingListViewModel is non-null. GetItem hands back those same instances
 * by position.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Enums;
using ObroMex.Core.ViewModels.WorkingList;
using Java.Lang;

namespace ObroMex.Droid.Views.Frags.WorkingList.Controls
{
    public class WorkingListFragmentAdapter : FragmentStatePagerAdapter
    {
        /// <summary>
        /// Page fragments in pager order, fixed once the constructor ends.
        /// </summary>
        private readonly List<Fragment> _views;

        public WorkingListFragmentAdapter(FragmentManager fm, MainWorkingListViewModel vm) : base(fm)
        {
            _views = new List<Fragment>();

            // With both view models set, the LED list is page 0 and the main list page 1; with
            // only one set, that one is page 0.
            if (vm.LedWorkingListViewModel != null)
            {
                var view = new LedWorkingListView {DataContext = vm.LedWorkingListViewModel};
                _views.Add(view);
            }

            if (vm.WorkingListViewModel != null)
            {
                var view = new WorkingListMainView {DataContext = vm.WorkingListViewModel};
                _views.Add(view);
            }
        }


        public override int Count => _views.Count;

        public override Fragment GetItem(int position)
        {
            return _views[position];
        }
    }
}
