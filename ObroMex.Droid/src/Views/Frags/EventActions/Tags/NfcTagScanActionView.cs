/*
 * Base for action screens that wait for an NFC tag scan. After the inherited view is created, it
 * loads the nfc_scan_animation gif from the resources provider and plays it in an image the
 * subclass assigns. It also exposes a bindable DeleteDialogViewModel that turns each non-null
 * value into a shown DeleteDialog. Subclasses set _nfcGifImage in their own OnCreateView and bind
 * DeleteDialogViewModel.
 */
#region

using Android.OS;
using Android.Views;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Droid.CustomControls.Dialogs.WorkingList;
using Felipecsl.GifImageViewLib;
using MvvmCross.Binding.Attributes;
using MvvmCross.Droid.Support.V4;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Enums.Error;
using MvvmCross;
using System;
using MvvmCross.Binding.BindingContext;
using Android.Graphics;

#endregion

namespace ObroMex.Droid.Views.Frags.EventActions.Tags
{
    public class NfcTagScanActionView<T> : BaseActionView<T> where T : ActionBaseViewModel
    {
        /// <summary>
        /// Holds the dialog currently shown, so that a later value can dismiss it before a new one
        /// opens.
        /// </summary>
        private DeleteDialog _deleteDialog;
        private DeleteDialogViewModel _deleteDialogViewModel;
        protected GifImageView _nfcGifImage;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            SetNfcAnimation();

            return view;
        }

        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get
            {
                return _deleteDialogViewModel;
            }
            set
            {
                _deleteDialogViewModel = value;

                // A null value only clears the stored view model; an open dialog stays up.
                if (_deleteDialogViewModel != null)
                {
                    _deleteDialog?.Dismiss();

                    _deleteDialog = new DeleteDialog { ViewModel = _deleteDialogViewModel };

                    _deleteDialog.Show(FragmentManager.BeginTransaction(), "confirmNfcSettingsDialog");
                }
            }
        }

        private void SetNfcAnimation()
        {
            // The image field is read only after the await, so a subclass that assigns it after
            // calling base.OnCreateView is still seen, provided the load has not already
            // completed.
            Activity.RunOnUiThread(async () =>
            {
                var nfcAnimationGif = await Mvx.IoCProvider.Resolve<IResourcesProvider>().GetGifAnimationByteArrayAsync("nfc_scan_animation");

                // If no image has been assigned, the loaded bytes are dropped and no animation
                // plays.
                if (_nfcGifImage != null)
                {
                    _nfcGifImage.SetBytes(nfcAnimationGif);
                    _nfcGifImage.StartAnimation();
                }
            });
        }
    }
}
