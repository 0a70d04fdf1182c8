/*
 * Builds the dry-off screen from its bound layout, gives the date picker to the base class as
 * StartDateTimeControl and stores the reason spinner in a field. AddErrorsAction maps the
 * missing-reason error to a lambda that returns that spinner, so the spinner must have been found
 * in OnCreateView by the time the lambda runs.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using ObroMex.Droid.Utiles;
using MvvmCross.Droid.Support.Fragment;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    /// <summary>
    /// Dry-off screen: an event date and a dry-off reason.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true, popBackStack: MvxPopBackStack.Root)]
    [Register(nameof(DryOffActionView))]
    public class DryOffActionView : BaseActionView<DryOffActionViewModel>
    {
        View _rootView;

        MvxAppCompatSpinner _dryOffcomboBox;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view returned by the base call is ignored; the layout inflated next becomes the
            // fragment's view.
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.EventActionDryOff, null);
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.dryOffDate);
            // If the layout has no view with this id, FindViewById returns null and the error
            // lambda then returns null too.
            _dryOffcomboBox = _rootView.FindViewById<MvxAppCompatSpinner>(Resource.Id.dryOffReasonSelect);
            return _rootView;
        }

        /// <summary>
        /// A missing dry-off reason is reported against the reason spinner.
        /// </summary>
        protected override void AddErrorsAction()
        {
            base.AddErrorsAction();
            ErrorsAction.Add(ErrorTypes.ChooseDryOffReason, () => _dryOffcomboBox);
        }
    }
}
