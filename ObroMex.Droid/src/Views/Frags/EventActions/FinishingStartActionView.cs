/*
 * Android fragment for the finishing-start action, backed by FinishingStartActionViewModel and
 * shown in the MainViewModel host container. OnCreateView runs the base setup, inflates a bound
 * layout, and passes that layout's date-time picker up through StartDateTimeControl so the base
 * class can use it.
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
    [Register("FinishingStartActionView")]
    public class FinishingStartActionView : BaseActionView<FinishingStartActionViewModel>
    {

        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(2131427381, null);
            // The picker is found inside the freshly inflated root, not in the activity, so the
            // lookup only sees this fragment's own views.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(2131231056);
            return _rootView;
        }
    }
}
