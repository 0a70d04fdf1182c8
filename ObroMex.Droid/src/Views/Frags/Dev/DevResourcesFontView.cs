/*
 * Shows the developer font page as an MvvmCross-bound fragment. It has no view model of its own;
 * the pager adapter sets its DataContext before it is displayed.
 */
#region

using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Dev;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Binding.BindingContext;

#endregion

namespace ObroMex.Droid.Views.Frags.Dev
{
    public class DevResourcesFontView : MvxFragment
    {
        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The layout is inflated with no parent, so it is not attached here. The pager
            // attaches the returned root.
            _rootView = this.BindingInflate(Resource.Layout.DevResourcesFontView, null);

            return _rootView;
        }
    }
}
