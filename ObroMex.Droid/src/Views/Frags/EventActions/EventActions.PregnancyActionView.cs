/*
 * Builds the pregnancy check screen by inflating its bound layout, passing the date picker to the
 * base class as StartDateTimeControl and keeping the insemination control, a CustomSpinner, in a
 * field. AddErrorsAction ties the missing-source error to that control through a lambda that reads
 * the field only when it is invoked.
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
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    /// <summary>
    /// Pregnancy check screen: an event date and the insemination source.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true, popBackStack: MvxPopBackStack.Root)]
    [Register(nameof(PregnancyActionView))]
    public class PregnancyActionView : BaseActionView<PregnancyActionViewModel>
    {
        View _rootView;

        CustomSpinner _inseminationComboBox;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.EventActionPregnancy, null);
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.pregnancyDate);
            // The error lambda below returns whatever this lookup found, which is null when the
            // layout lacks the insemination_search id.
            _inseminationComboBox = _rootView.FindViewById<CustomSpinner>(Resource.Id.insemination_search);
            return _rootView;
        }

        /// <summary>
        /// A missing insemination source is reported against the insemination search control.
        /// </summary>
        protected override void AddErrorsAction()
        {
            // The base registrations are kept; this screen adds one entry of its own.
            base.AddErrorsAction();
            ErrorsAction.Add(ErrorTypes.ChooseInseminationSource, () => _inseminationComboBox);
        }
    }
}
