/*
 * Fragment for WeaningActionViewModel that inflates a bound layout and passes its date-time picker
 * to the base class through StartDateTimeControl. It also keeps the weaning spinner, so the error
 * registrations in AddErrorsAction can point two weight-related error types at that spinner.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(MainViewModel), 2131230936, true)]
    [Register("WeaningActionView")]
    public class WeaningActionView : BaseActionView<WeaningActionViewModel>
    {

        private View _rootView;
        private CustomSpinner _weaningComobox;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(2131427642, null);
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(2131231576);
            // The spinner is stored in a field because the lambdas registered in AddErrorsAction
            // read it later.
            _weaningComobox = _rootView.FindViewById<CustomSpinner>(2131231575);

            return _rootView;
        }

        protected override void AddErrorsAction()
        {
            // The base registrations are added first, and this view's entries are then added to
            // the same ErrorsAction.
            base.AddErrorsAction();
            // Both weaning-weight and prematurity-weight errors resolve to the same spinner. The
            // lambda reads the field when it is invoked, not when it is registered.
            ErrorsAction.Add(ErrorTypes.WeaningWeight, () => _weaningComobox);
            ErrorsAction.Add(ErrorTypes.PrematurityWeight, () => _weaningComobox);
        }
    }
}
