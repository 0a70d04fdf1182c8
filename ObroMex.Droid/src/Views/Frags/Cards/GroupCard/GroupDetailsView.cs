/*
 * Hosts a group's details card, whose swipe layout and dialogs are driven from the view model
 * through three bound properties. Disabling switches the whole view tree on or off, a reset closes
 * the swipe, and a new dialog view model dismisses any open dialog and shows a matching one. The
 * swipe and the parent activity's search bar are kept apart: opening one closes the other. The
 * handlers for both events are attached when the view is created and removed when it is destroyed.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.ViewModels.Cards.GroupCard;
using ObroMex.Core.ViewModels.General;
using ObroMex.Droid.CustomControls.Dialogs;
using ObroMex.Droid.CustomControls.Swipe;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;

namespace ObroMex.Droid.Views.Frags.Cards.GroupCard
{
    public class GroupDetailsView : BaseFragmentView<GroupDetailsViewModel>
    {
        #region Members

        private View _rootView;
        private SwipeLinearLayout _swipeList;
        private MvxDialogFragment _currentDialog;

        private bool _disabledView;
        private bool _resetView;

        private IDialogViewModel _currentDialogViewModel;

        #endregion

        #region Prop

        /// <summary>
        /// Before the root view is inflated the value is only stored; the binding is applied after
        /// inflation, so the bound value still takes effect.
        /// </summary>
        public bool DisabledView
        {
            get => _disabledView;
            set
            {
                _disabledView = value;
                SetDisabledView();
            }

        }

        /// <summary>
        /// Any assigned value, true or false, closes the swipe.
        /// </summary>
        public bool ResetView
        {
            get => _resetView;
            set
            {
                _resetView = value;
                Close();
            }

        }

        public IDialogViewModel CurrentDialogViewModel
        {
            get => _currentDialogViewModel;
            set
            {
                _currentDialogViewModel = value;

                // A null value is stored without dismissing the open dialog.
                if (_currentDialogViewModel != null)
                {
                    _currentDialog?.Dismiss();
                    ShowDialogByViewModel(_currentDialogViewModel);
                }
            }

        }
        #endregion

        private void SetDisabledView()
        {
            if (_rootView == null)
            {
                return;
            }
            TreeHelper.EnableDisableViewGroup(_rootView as ViewGroup, !DisabledView);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _rootView = this.BindingInflate(Resource.Layout.group_details_view, null);

            // Removing before adding keeps a single subscription when the view is created again
            // for the same fragment.
            ParentActivity.SearchOpen -= ParentActivityOnSearchOpen;
            ParentActivity.SearchOpen += ParentActivityOnSearchOpen;

            _swipeList = _rootView.FindViewById<SwipeLinearLayout>(Resource.Id.card_swipe);
            _swipeList.ControlOpen -= SwipeListOnControlOpen;
            _swipeList.ControlOpen += SwipeListOnControlOpen;

            BindViewModel();

            return _rootView;
        }

        public override void OnDestroyView()
        {
            _swipeList.ControlOpen -= SwipeListOnControlOpen;
            ParentActivity.SearchOpen -= ParentActivityOnSearchOpen;

            base.OnDestroyView();
        }

        #region Binding

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<GroupDetailsView, GroupDetailsViewModel>();
            set.Bind(this).For(v => v.DisabledView).To(vm => vm.DisabledView);
            set.Bind(this).For(v => v.ResetView).To(vm => vm.ResetView);
            set.Bind(this).For(v => v.CurrentDialogViewModel).To(vm => vm.CurrentDialogViewModel);

            set.Apply();
        }
        #endregion      

        private void ShowDialogByViewModel(IDialogViewModel currentDialogViewModel)
        {
            string tag;

            // Only YesNoDialogViewModel maps to a dialog; any other type is logged and nothing is
            // shown, while the earlier dialog has already been dismissed by the setter.
            switch (currentDialogViewModel)
            {
                case YesNoDialogViewModel model when model != null:
                    _currentDialog = new YesNoDialog() { ViewModel = model };
                    tag = "yesNoDialog";
                    break;
                default:
                    AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak("Invalid dialog view model");
                    return;
            }

            // The dialog is shown through the fragment manager under a tag that names its type.
            _currentDialog.Show(FragmentManager.BeginTransaction(), tag);
        }

        private void SwipeListOnControlOpen(bool isOpen)
        {
            if (isOpen && ParentActivity.IsSearchOpen)
            {
                ParentActivity.CloseSearchBar();
            }
        }

        private void ParentActivityOnSearchOpen(bool isOpen)
        {
            if (isOpen)
            {
                Close();
            }
        }

        /// <summary>
        /// Null-conditional, so a reset or a search event before the view exists does nothing.
        /// </summary>
        public void Close()
        {
            _swipeList?.CloseSwipe();
        }
    }
}
