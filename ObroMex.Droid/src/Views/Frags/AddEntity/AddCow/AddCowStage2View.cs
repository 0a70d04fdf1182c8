/*
 * Builds the second page of the add-cow wizard, with the calving date picker, the tag-number
 * autocomplete field and a looping NFC scan animation. Like the first page, it registers its input
 * controls under server field names so the base class can mark errors on them. It also binds a
 * dialog model from the shared view model's NFC part. Each time a non-null model arrives, any open
 * dialog is replaced by a new one built from it.
 */
using System.Linq.Expressions;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.IProviders;
using ObroMex.Core.ViewModels.AddEntity.Animal;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using ObroMex.Droid.CustomControls.Dialogs.WorkingList;
using ObroMex.Droid.Utiles;
using Felipecsl.GifImageViewLib;
using MvvmCross;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.AddEntity.AddCow
{
    public class AddCowStage2View : AddCowStageBase
    {
        private CustomDateTimePickerControl _calvingDatePicker;

        private CustomAutoCompleteTextView _customAutoCompleteRenrevelTagNumber;

        private GifImageView _nfcGifImage;
        private DeleteDialog _deleteDialog;
        private DeleteDialogViewModel _deleteDialogViewModel;
        /// <summary>
        /// Binding target for NfcViewModel.MessageDialogViewModel. A null value is only stored and
        /// leaves any shown dialog open. A non-null value dismisses the previous dialog first, so
        /// this page keeps at most one such dialog open.
        /// </summary>
        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get => _deleteDialogViewModel;
            set
            {
                _deleteDialogViewModel = value;
                if (_deleteDialogViewModel != null)
                {
                    _deleteDialog?.Dismiss();
                    _deleteDialog = new DeleteDialog { ViewModel = _deleteDialogViewModel };
                    _deleteDialog.Show(FragmentManager.BeginTransaction(),
                        "confirmNfcSettingsDialog");
                }
            }
        }
        /// <summary>
        /// Order matters here. SetNfcAnimation needs _nfcGifImage found first, and AddErrorsAction
        /// needs both input controls. This page's own binding is applied last, after the HasError
        /// binding set up by the base call.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.view_frg_add_cow_stage2, null);
            _calvingDatePicker = view.FindViewById<CustomDateTimePickerControl>(Resource.Id.claCalvingDate);
            _customAutoCompleteRenrevelTagNumber = view.FindViewById<CustomAutoCompleteTextView>(Resource.Id.txtRenrevelTag);
            _nfcGifImage = view.FindViewById<GifImageView>(Resource.Id.nfcGifImage);
            SetNfcAnimation();
            view.FindViewById<TextView>(Resource.Id.lblBorder).Visibility = ViewStates.Gone;
            AddErrorsAction();
            BindViewModel();
            return view;
        }

        /// <summary>
        /// These keys are compared with the FieldName of each entry in AddCowViewModel.ErrorsList.
        /// The dotted key means a tag-number error must carry exactly "renrevelTag.tagNumber" to
        /// mark the autocomplete field.
        /// </summary>
        protected override void AddErrorsAction()
        {
            TagForView.Clear();
            TagForView.Add("renrevelTag.tagNumber", _customAutoCompleteRenrevelTagNumber);
            TagForView.Add("calvingDate", _calvingDatePicker);
        }

        /// <summary>
        /// The GIF bytes load asynchronously inside the UI-thread callback. OnCreateView returns
        /// before they arrive, and the animation starts only once loading completes.
        /// </summary>
        private void SetNfcAnimation()
        {
            Activity.RunOnUiThread(async () =>
            {
                var bitmap = await Mvx.IoCProvider.Resolve<IResourcesProvider>()
                    .GetGifAnimationByteArrayAsync("nfc_scan_animation");
                _nfcGifImage.SetBytes(bitmap);
                _nfcGifImage.StartAnimation();
            });
        }

        /// <summary>
        /// This private method is separate from the base class's private BindViewModel, and both
        /// run; the base one runs from base.OnCreateView.
        /// </summary>
        private void BindViewModel()
        {
            this.CreateBindingSet<AddCowStage2View, AddCowViewModel>().Bind(this).For(v => v.DeleteDialogViewModel)
                .To(vm => vm.NfcViewModel.MessageDialogViewModel).Apply();
        }
    }
}
