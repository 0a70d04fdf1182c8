/*
 * Hosts a fragment that shows one dialog at a time, chosen by the view model. OnCreateView binds
 * the view model's CurrentDialogViewModel to the property of the same name here. Each non-null
 * value dismisses the dialog already open, asks the new dialog view model to build its
 * MvxDialogFragment, and shows it in a fresh fragment transaction.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Interfaces;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Settings;
using ObroMex.Droid.CustomControls.Dialogs;
using ObroMex.Droid.Helpers;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Setup
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register(nameof(DialogTesterRunnerViewModel))]
    public class DialogTesterRunnerView : BaseFragmentView<DialogTesterRunnerViewModel>
    {
        #region FIELD
        /// <summary>
        /// The dialog last shown, kept so the next one can dismiss it first.
        /// </summary>
        private MvxDialogFragment _currentDialog;

        private IDialogViewModel _currentDialogViewModel;

        public IDialogViewModel CurrentDialogViewModel
        {
            get => _currentDialogViewModel;
            set
            {
                _currentDialogViewModel = value;
                // A null value is stored but leaves any open dialog as it is; only a non-null
                // value swaps dialogs.
                if (_currentDialogViewModel != null)
                {
                    _currentDialog?.Dismiss();
                    _currentDialog = _currentDialogViewModel.CreateaDialogView();
                    // The dialog's ToString() is used as the fragment tag, and the null check
                    // skips showing when no dialog was built.
                    _currentDialog?.Show(FragmentManager.BeginTransaction(), _currentDialog.ToString());
                }
            }
        }
        #endregion
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar();
            var rootView = this.BindingInflate(Resource.Layout.dailog_tester_runner_view, null);

            var set = this.CreateBindingSet<DialogTesterRunnerView, DialogTesterRunnerViewModel>();
            // This binding drives the setter above; it takes effect only once set.Apply() runs.
            set.Bind(this).For(v => v.CurrentDialogViewModel).To(vm => vm.CurrentDialogViewModel);
            set.Apply();
            return rootView;
        }

    }
}
