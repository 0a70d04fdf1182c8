/*
 * Fragment for WeightingActionViewModel that inflates a bound layout, passes its date-time picker
 * to the base class through StartDateTimeControl, and sets up the weight text field. Every text
 * change either clears the view model's weight or triggers its validation.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(MainViewModel), 2131230936, true)]
    [Register("WeightingActionView")]
    public class WeightingActionView : BaseActionView<WeightingActionViewModel>
    {

        private View _rootView;
        private CustomEditText _weight;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(2131427644, null);
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(2131231579);
            _weight = _rootView.FindViewById<CustomEditText>(2131231557);

            // Combining the number class with the decimal flag gives numeric input that accepts a
            // decimal point but no sign.
            _weight.InputType = InputTypes.NumberFlagDecimal | InputTypes.ClassNumber;

            _weight.TextChanged += (sender, i) =>
            {
                // An empty field sets Weight to null instead of validating; any other text runs
                // Validate. For example, deleting "12.5" down to "" leaves Weight null.
                if (i.Text.IsNullOrEmpty()) ViewModel.Weight = null;
                else ViewModel.Validate();
            };

            return _rootView;
        }


    }
}
