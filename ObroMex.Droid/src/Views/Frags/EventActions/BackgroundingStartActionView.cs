/*
 * Android fragment for the backgrounding-start action, presented inside the MainViewModel host
 * container and backed by BackgroundingStartActionViewModel. It runs the base OnCreateView,
 * inflates a bound layout, and then hands that layout's date-time picker to the base class through
 * StartDateTimeControl.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.CustomControls.DateTime;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(MainViewModel), 2131230936, true)]
    [Register("BackgroundingStartActionView")]
    public class BackgroundingStartActionView : BaseActionView<BackgroundingStartActionViewModel>
    {

        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate applies the layout's bindings against this fragment's binding
            // context, so it has to run after the base setup.
            _rootView = this.BindingInflate(2131427381, null);
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(2131230830);
            return _rootView;
        }
    }
}
