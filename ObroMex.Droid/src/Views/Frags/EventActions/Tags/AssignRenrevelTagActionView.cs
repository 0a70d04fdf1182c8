/*
 * Screen for assigning a tag through an NFC scan. It inflates its bound layout and hands the start
 * date-time picker and the NFC animation image to its base classes. It also binds the NFC view
 * model's message dialog to the inherited dialog property and adds a RenrevelTag error route.
 * base.OnCreateView runs first and already starts the gif load in NfcTagScanActionView, so this
 * method must set the image field within the same call.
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
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Android.Runtime.Register(nameof(AssignRenrevelTagActionView))]
    public class AssignRenrevelTagActionView : NfcTagScanActionView<AssignRenrevelTagActionViewModel>
    {
        private View _rootView;
        private CustomAutoCompleteTextView _selectTagAutoComplete;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _rootView = this.BindingInflate(Resource.Layout.AssignRenrevelTagActionView, null);

            // Kept in a field so the RenrevelTag error handler can focus this control later.
            _selectTagAutoComplete = _rootView.FindViewById<CustomAutoCompleteTextView>(Resource.Id.SelectTagAutoComplete);

            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.StartDateTime);

            // This is set after the base has begun loading the gif. The base applies the gif only
            // if this field is non-null once the load completes.
            _nfcGifImage = _rootView.FindViewById<GifImageView>(Resource.Id.NfcGifImage);

            return _rootView;
        }

        protected override void BindViewModelExtension(MvxFluentBindingDescriptionSet<BaseActionView<AssignRenrevelTagActionViewModel>, ActionBaseViewModel> set)
        {
            // Each non-null MessageDialogViewModel reaches the DeleteDialogViewModel setter, which
            // dismisses any open dialog and shows a new one. The cast is needed because the
            // binding set is typed to ActionBaseViewModel.
            set.Bind(this).For(v => v.DeleteDialogViewModel).To(vm => ((AssignRenrevelTagActionViewModel)vm).NfcViewModel.MessageDialogViewModel);
        }

        protected override void AddErrorsAction()
        {
            // The base routes are added first, and this route is appended to them.
            base.AddErrorsAction();
            // A RenrevelTag error is routed to the tag autocomplete; the lambda reads the field only
            // when the error is raised.
            ErrorsAction.Add(ErrorTypes.RenrevelTag, () => _selectTagAutoComplete);
        }
    }
}
