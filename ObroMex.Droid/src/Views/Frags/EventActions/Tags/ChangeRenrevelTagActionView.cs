/*
 * Builds the screen for changing a tag by inflating a bound layout and handing three of its
 * controls to the NFC scan base class: the tag autocomplete, the start date picker and the NFC
 * animation image. It also overrides two base hooks. One binds the NFC view model's message dialog
 * to the dialog property, and the other adds one error route to those the base class registers.
 */
#region

using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions.Tags;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using ObroMex.Core.Models.Enums.Error;

using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Droid.CustomControls.Dialogs.WorkingList;

using Felipecsl.GifImageViewLib;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

#endregion

namespace ObroMex.Droid.Views.Frags.EventActions.Tags
{
    /// <summary>
    /// The screen is placed in the main view model's content frame, and true puts it on the back
    /// stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Android.Runtime.Register(nameof(ChangeRenrevelTagActionView))]
    public class ChangeRenrevelTagActionView : NfcTagScanActionView<ChangeRenrevelTagActionViewModel>
    {
        private View _rootView;
        private CustomAutoCompleteTextView _selectTagAutoComplete;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Base view creation runs first and its returned view is ignored; this method returns
            // the inflated layout instead.
            base.OnCreateView(inflater, container, savedInstanceState);

            // Same structure as the assign screen, except the tag input has the NewTagAutoComplete
            // id.
            _rootView = this.BindingInflate(Resource.Layout.ChangeRenrevelTagActionView, null);

            // This field is read later by the error lambda in AddErrorsAction; if the layout lacks
            // this id, FindViewById gives null and so does the lambda.
            _selectTagAutoComplete = _rootView.FindViewById<CustomAutoCompleteTextView>(Resource.Id.NewTagAutoComplete);

            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.StartDateTime);

            // _nfcGifImage is a base-class field, so it is assigned here, after the base call,
            // from this screen's own layout.
            _nfcGifImage = _rootView.FindViewById<GifImageView>(Resource.Id.NfcGifImage);

            return _rootView;
        }

        protected override void BindViewModelExtension(MvxFluentBindingDescriptionSet<BaseActionView<ChangeRenrevelTagActionViewModel>, ActionBaseViewModel> set)
        {
            // Dialog view models from the NFC view model open a confirmation dialog through the
            // setter below.
            set.Bind(this).For(v => v.DeleteDialogViewModel).To(vm => ((ChangeRenrevelTagActionViewModel)vm).NfcViewModel.MessageDialogViewModel);
        }

        protected override void AddErrorsAction()
        {
            // The base class's error routes are registered before this screen's own route.
            base.AddErrorsAction();

            // RenrevelTag errors point at the new tag field, not at the current tag.
            ErrorsAction.Add(ErrorTypes.RenrevelTag, () => _selectTagAutoComplete);
        }
    }
}
