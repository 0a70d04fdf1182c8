/*
 * Inflates the abortion entry layout, hands its date picker to the base action view as the start
 * date control and keeps the group combo box. It then adds weaning weight errors to the base error
 * mappings, pointing them at that combo box.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.CustomControls.DateTime;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    /// <summary>
    /// Abortion entry screen; its group combo box carries weaning weight errors.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), 2131230936, true)]
    [Register("AbortionActionView")]
    public class AbortionActionView : BaseActionView<AbortionActionViewModel>
    {

        private View _rootView;
        /// <summary>
        /// Set in OnCreateView and returned by the weaning weight error mapping.
        /// </summary>
        private MvxAppCompatSpinner _abortionGroupComobox;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(2131427356, null);
            // Assigned so the base action view can work with the start date picker.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(2131230746);
            _abortionGroupComobox = _rootView.FindViewById<MvxAppCompatSpinner>(2131230747);
          
            return _rootView;
        }

        /// <summary>
        /// Extends the base error mappings so weaning weight errors point at the abortion group
        /// combo box.
        /// </summary>
        protected override void AddErrorsAction()
        {
            base.AddErrorsAction();
            // The lambda reads the field when it is called, so it returns the combo box found in
            // OnCreateView, not a value fixed when the mapping is added.
            ErrorsAction.Add(ErrorTypes.WeaningWeight, () => _abortionGroupComobox);
        }
    }
}
