/*
 * Android fragment for the unsort action, backed by UnsortActionViewModel and presented in the
 * MainViewModel host container. It inflates a bound layout after the base OnCreateView and hands
 * that layout's date-time picker to the base class through StartDateTimeControl.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(MainViewModel), 2131230936, true)]
    [Register("UnsortActionView")]
    public class UnsortActionView : BaseActionView<UnsortActionViewModel>
    {

        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(2131427623, null);

            // The picker is found under the inflated root, so this assignment must come after
            // BindingInflate.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(2131230992);

            return _rootView;
        }


    }
}
