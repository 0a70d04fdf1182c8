/*
 * Android fragment for the castration action, backed by CastrationActionViewModel and presented in
 * the MainViewModel host container. After the base OnCreateView runs, it inflates a bound layout
 * and exposes that layout's date-time picker to the base class through StartDateTimeControl.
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
    [Register("CastrationActionView")]
    public class CastrationActionView : BaseActionView<CastrationActionViewModel>
    {

        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(2131427393, null);
            // The picker has to be assigned before the view is returned, because this is the only
            // place the field gets set.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(2131230895);
            return _rootView;
        }
    }
}
