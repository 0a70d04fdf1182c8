/*
 * Shows the add-bull form and ties it to AddBullViewModel through MvvmCross bindings. Two bound
 * properties let the view model resize the menu list and open dialogs, and focus changes on the
 * inputs make the view model close its popups. The input widgets are looked up lazily from
 * RootView and cached until the view is destroyed. Validation errors reach the form through the
 * base class, which this view feeds with field-name tags and error-type lookups so each error can
 * mark a control.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels.AddEntity.Bull;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.Helpers;
using ObroMex.Droid.Utiles;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.WeakSubscription;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using ObroMex.Core.ViewModels;

namespace ObroMex.Droid.Views.Frags.AddEntity.AddBull
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true, popBackStackMode: MvvmCross.Platforms.Android.Presenters.Attributes.MvxPopBackStack.Close)]
    [global::Android.Runtime.Register("AddBullView")]
    public class AddBullView : BaseAddEntityView<AddBullViewModel>
    {
        /// <summary>
        /// Makes the scroll-to-top happen only on the first resize of the menu list.
        /// </summary>
        private bool _isFirstTime = true;
        private EditText _txtGroupName;
        private EditText _txtGroupNumber;
        private EditText _txtHeatIndex;
        private MvxAppCompatSpinner _brunchGroupComobox;
        private MvxDialogFragment _currentDialog;
        private MvxListView _menuList;
        private ScrollView _scrollView;
        private bool _needToRefreshShitsItems;
        private IDialogViewModel _currentDialogViewModel;

        #region MVX bind

        /// <summary>
        /// Found on first access and then cached. OnDestroyView clears the field, so a recreated
        /// view looks the widget up in its new RootView.
        /// </summary>
        public EditText TxtGroupName => _txtGroupName ?? (_txtGroupName = RootView.FindViewById<EditText>(Resource.Id.txtGroupName));

        public EditText TxtGroupNumber => _txtGroupNumber ?? (_txtGroupNumber = RootView.FindViewById<EditText>(Resource.Id.txtGroupNumber));

        public EditText TxtHeatIndex => _txtHeatIndex ?? (_txtHeatIndex = RootView.FindViewById<EditText>(Resource.Id.txtHeatIndex));

        public MvxAppCompatSpinner BrunchGroupComobox => _brunchGroupComobox ?? (_brunchGroupComobox = RootView.FindViewById<MvxAppCompatSpinner>(Resource.Id.BrunchGroupComobox));

        protected override int ResId => Resource.Layout.frag_add_bull;

        /// <summary>
        /// Bound to the view model's NeedToRefreshAnimalItems. Setting it to true sizes the menu
        /// list to the height of its items; setting it to false only stores the value.
        /// </summary>
        public bool NeedToRefreshShitsItems
        {
            get => _needToRefreshShitsItems;

            set
            {
                _needToRefreshShitsItems = value;

                if (_needToRefreshShitsItems)
                {
                    ViewsHelper.SetListViewHeightBasedOnChildren(_menuList, Resource.Dimension.DimItemMenuHeight);

                    if (_isFirstTime && _scrollView != null)
                    {
                        // Posted to the view's queue so the scroll runs after the current layout
                        // work, when the list already has its new height.
                        _scrollView.Post(new Java.Lang.Runnable(() =>
                        {
                            _scrollView.FullScroll(FocusSearchDirection.Up);
                        }));

                        _isFirstTime = false;
                    }
                }
            }
        }

        /// <summary>
        /// Bound to the view model's CurrentDialogViewModel. Each non-null value dismisses the open
        /// dialog and shows a new one built by ViewFactory. A null value leaves the current dialog
        /// as it is.
        /// </summary>
        public IDialogViewModel CurrentDialogViewModel
        {
            get => _currentDialogViewModel;

            set
            {
                _currentDialogViewModel = value;

                if (_currentDialogViewModel != null)
                {
                    _currentDialog?.Dismiss();

                    _currentDialog = ViewFactory.CreateaDialogView(_currentDialogViewModel);

                    // The dialog's ToString result is used as the fragment tag.
                    _currentDialog?.Show(FragmentManager.BeginTransaction(), _currentDialog.ToString());
                }
            }
        }

        #endregion MVX bind

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _scrollView = RootView.FindViewById<ScrollView>(Resource.Id.mainScrollView);
            _menuList = RootView.FindViewById<MvxListView>(Resource.Id.menusLists);

            // All four controls share one handler, so focus moving into or out of any of them
            // closes the view model's popups.
            TxtGroupNumber.FocusChange += OnFocusChange;
            TxtGroupName.FocusChange += OnFocusChange;
            TxtHeatIndex.FocusChange += OnFocusChange;
            BrunchGroupComobox.FocusChange += OnFocusChange;

            BindViewModel();

            return RootView;
        }

        /// <summary>
        /// Handlers are removed here to match the subscriptions in OnCreateView; the lazy fields
        /// are cleared so the next view is looked up again.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Unsubscribes through the properties, which still hold the cached widgets here
            // because the fields are set to null only afterwards.
            TxtGroupNumber.FocusChange -= OnFocusChange;
            TxtGroupName.FocusChange -= OnFocusChange;
            TxtHeatIndex.FocusChange -= OnFocusChange;
            BrunchGroupComobox.FocusChange -= OnFocusChange;

            _txtGroupName = null;
            _txtGroupNumber = null;
            _txtHeatIndex = null;
            _brunchGroupComobox = null;
        }

        /// <summary>
        /// FocusChange fires both when a control gains focus and when it loses it, and this handler
        /// does not check which.
        /// </summary>
        private void OnFocusChange(object sender, EventArgs e)
        {
            ViewModel?.CloseAllPopups();
        }

        private void BindViewModel()
        {
            MvxFluentBindingDescriptionSet<AddBullView, AddBullViewModel> set = this.CreateBindingSet<AddBullView, AddBullViewModel>();

            // The view-side name differs from the view model's NeedToRefreshAnimalItems; this
            // binding connects the two.
            set.Bind(this)
                .For(v => v.NeedToRefreshShitsItems)
                .To(vm => vm.NeedToRefreshAnimalItems);

            set.Bind(this)
                .For(v => v.CurrentDialogViewModel)
                .To(vm => vm.CurrentDialogViewModel);

            set.Apply();
        }

        #region ErrorsAction

        protected override void AddErrorsAction()
        {
            base.AddErrorsAction();

            // In the base view's HandelError, these tags are matched against each error's
            // FieldName and win over the ErrorsAction entries below. Those entries are used only
            // when no tag matches.
            TagForView.Add("groupName", TxtGroupName);
            TagForView.Add("groupNumber", TxtGroupNumber);
            TagForView.Add("branchName", BrunchGroupComobox);
            TagForView.Add("heatIndexThreshold", TxtHeatIndex);

            // Several error types lead to the same control, so any of them marks that field. The
            // lambdas read the properties when they are called, so they return the current widget.
            ErrorsAction.Add(ErrorTypes.RequiredGroupName, () => { return TxtGroupName; });
            // RequiredGroupNumber marks the group number field.
            ErrorsAction.Add(ErrorTypes.RequiredGroupNumber, () => { return TxtGroupNumber; });
            ErrorsAction.Add(ErrorTypes.GroupNameExist, () => { return TxtGroupName; });
            ErrorsAction.Add(ErrorTypes.InvalidGroupName, () => { return TxtGroupName; });

            ErrorsAction.Add(ErrorTypes.IvalidGroupNumber, () => { return TxtGroupNumber; });
            ErrorsAction.Add(ErrorTypes.GroupNumberExist, () => { return TxtGroupNumber; });
            ErrorsAction.Add(ErrorTypes.InvalidGroupNumber, () => { return TxtGroupNumber; });

            ErrorsAction.Add(ErrorTypes.IvalidHeatIndex, () => { return TxtHeatIndex; });

            // Errors about the branch mark the branch spinner. This includes
            // GroupNumberNotExistInThisBranch, which points at the spinner rather than at the
            // group number input.
            ErrorsAction.Add(ErrorTypes.InvalidBranchNumber, () => { return BrunchGroupComobox; });
            ErrorsAction.Add(ErrorTypes.RequiredBranchNumber, () => { return BrunchGroupComobox; });
            ErrorsAction.Add(ErrorTypes.GroupNumberNotExistInThisBranch, () => { return BrunchGroupComobox; });
        }

        #endregion ErrorsAction
    }
}
