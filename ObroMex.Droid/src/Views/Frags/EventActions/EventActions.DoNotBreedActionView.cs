/*
 * Shows the do-not-breed screen in the main view model's content frame. It inflates the bound
 * layout, gives the base class the start picker, and keeps the end picker so that the date errors
 * added to the base error map can point at it.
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
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true, popBackStack: MvxPopBackStack.Root)]
    [Register(nameof(DoNotBreedActionView))]
    public class DoNotBreedActionView : BaseActionView<DoNotBreedActionViewModel>
    {
        View _rootView;

        CustomDateTimePickerControl _endDateTimePicker;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.EventActionDoNotBreed, null);
            // The start picker goes to the base class's StartDateTimeControl, while the end picker
            // is kept locally for error targeting.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.startDate);
            _endDateTimePicker = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.endDate);
            return _rootView;
        }

        protected override void AddErrorsAction()
        {
            base.AddErrorsAction();
            // Both the start-date and end-date errors resolve to the end-date picker. The lambdas
            // read the field only when an error is handled.
            ErrorsAction.Add(ErrorTypes.InvalidStartEventDate, () => _endDateTimePicker);
            ErrorsAction.Add(ErrorTypes.InvalidEndEventDate, () => _endDateTimePicker);
        }
    }
}
