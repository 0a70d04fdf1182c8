/*
 * Shows the change-tag screen in the main view model's content frame. It inflates the bound layout
 * and caps the new tag-number field at 15 characters. It also hands the change date picker to the
 * base class and maps the tag-required error to that field.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions.Tags;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.Fragment;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.EventActions.Tags
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true, popBackStack: MvxPopBackStack.Root)]
    [Register(nameof(ChangeRfIdTagActionView))]
    public class ChangeRfIdTagActionView : BaseActionView<ChangeRfIdTagActionViewModel>
    {
        View _rootView;

        CustomAutoCompleteTextView _selectTagAutoComplete;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.EventActionChangeTag, null);
            _selectTagAutoComplete = _rootView.FindViewById<CustomAutoCompleteTextView>(Resource.Id.change_tag_number);
            // SetFilters replaces the field's whole filter array, so this 15-character cap is the
            // only input filter left; longer input is truncated while typing or pasting.
            _selectTagAutoComplete.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(15) });

            // The change date picker becomes the base class's StartDateTimeControl.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.changeTagDate);
            return _rootView;
        }

        protected override void AddErrorsAction()
        {
            base.AddErrorsAction();
            // This uses the same AssignTagIdRequired error type as the assign screen, and it
            // resolves to this screen's tag-number field when the error is handled.
            ErrorsAction.Add(ErrorTypes.AssignTagIdRequired, () => _selectTagAutoComplete);
        }
    }
}
