/*
 * Shows the LED lightning report screen, where three image-button tabs switch between three report
 * panels, and opens dialogs the view model asks for. Bindings push the view model's
 * SelectedLedReportType, Title and CurrentDialogVm into view properties. The tab setter restyles
 * the buttons and flips panel visibility. The dialog setter dismisses the current dialog and
 * builds a new one chosen by view model type. Views are looked up in OnCreateView before
 * BindViewModel runs, because applying the bindings calls setters that use them. Unlike its
 * sibling fragments, this one keeps the action bar visible and is not added to the back stack.
 */
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.LedLightning.Reports;
using ObroMex.Droid.CustomControls.Dialogs.LedLightning;
using ObroMex.Droid.Utiles;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.LedLightning.Reports
{
    /// <summary>
    /// AddToBackStack is false, so this fragment's transaction is not recorded on the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = false, PopBackStack = MvxPopBackStack.Inclusive)]

    [global::Android.Runtime.Register("LedLightningReportView")]
    public class LedLightningReportView : BaseFragmentView<LedLightningReportViewModel>
    {
        private View _rootView;
        private AppCompatImageButton _tabItemLed;
        private AppCompatImageButton _tabItemGroups;
        private AppCompatImageButton _tabItemCows;
        private View _ledReason;
        private View _ledGroup;
        private View _ledAnimals;

        /// <summary>
        /// Holds the last dialog shown so the next dialog view model can dismiss it first.
        /// </summary>
        private MvxDialogFragment _currentDialog;
        private IDialogViewModel _currentDialogViewModel;
        /// <summary>
        /// Binding target. Null only clears the field and leaves any open dialog on screen.
        /// </summary>
        public IDialogViewModel CurrentDialogVm
        {
            get => _currentDialogViewModel;
            set
            {
                _currentDialogViewModel = value;
                if (_currentDialogViewModel != null)
                {
                    _currentDialog?.Dismiss();
                    ShowDialogByViewModel(_currentDialogViewModel);
                }
            }
        }

        /// <summary>
        /// Only LedMiniCowCardViewModel is mapped. Any other IDialogViewModel is logged through
        /// ILogService and nothing new is shown, even though the setter has already dismissed the
        /// previous dialog.
        /// </summary>
        private void ShowDialogByViewModel(IDialogViewModel currentDialogViewModel)
        {
            string tag;

            if (currentDialogViewModel is LedMiniCowCardViewModel miniCow)
            {
                _currentDialog = new LedMiniCowCardDialog { ViewModel = miniCow };
                tag = "ledMiniCowCardDialog";
            }
            else
            {
                Mvx.IoCProvider.Resolve<ObroMex.Core.Interfaces.ILogService>().LogInfoAndBreak($"Invalid dialog view model");
                return;

            }
            // Each show uses a fresh transaction from this fragment's FragmentManager and a tag
            // per dialog type.
            _currentDialog?.Show(this.FragmentManager.BeginTransaction(), tag);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this._rootView = this.BindingInflate(Resource.Layout.frag_led_lightning_report_view, null); ;
            
            ParentActivity.HideActionBar(hide: false);

            // Tab buttons and panels must be found before BindViewModel, because applying the
            // binding set calls SetSelectedTab, which dereferences all six fields.
            this._tabItemLed = this._rootView.FindViewById<AppCompatImageButton>(Resource.Id.led_ledCardsTabItem);
            this._tabItemGroups = this._rootView.FindViewById<AppCompatImageButton>(Resource.Id.led_groupCardsTabItem);
            this._tabItemCows = this._rootView.FindViewById<AppCompatImageButton>(Resource.Id.led_miniCowCardsTabItem);

            this._ledReason = this._rootView.FindViewById<View>(Resource.Id.led_ledReportParent);
            this._ledGroup = this._rootView.FindViewById<View>(Resource.Id.led_groupReportParent);
            this._ledAnimals = this._rootView.FindViewById<View>(Resource.Id.led_animalReportParent);

            BindViewModel();
            AppThemeUtil.AddGradientBackGround(_rootView);

            return this._rootView;
        }

        /// <summary>
        /// Binding target. Every assignment, even of the same value, reapplies the tab styles and
        /// panel visibility.
        /// </summary>
        public LedReportType SelectedLedReportType 
        {
            get => _selectedLedReportType;
            set
            {
                _selectedLedReportType = value;
                SetSelectedTab();
            }
        }
        private LedReportType _selectedLedReportType;

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<LedLightningReportView, ObroMex.Core.ViewModels.LedLightning.Reports.LedLightningReportViewModel>();

            set.Bind(this)
                .For(v => v.SelectedLedReportType)
                .To(vm => vm.SelectedLedReportType);

            set.Bind(this)
                .For(v => v.Title)
                .To(vm => vm.Title);

            set.Bind(this)
                .For(v => v.CurrentDialogVm)
                .To(vm => vm.CurrentDialogVm);

            set.Apply();
        }

        private void SetSelectedTab()
        {
            // For each known type, the matching tab is highlighted, the other two are
            // unhighlighted, and only its panel is Visible. Invisible panels keep their layout
            // space. A value outside these three cases changes nothing.
            switch (this.SelectedLedReportType)
            {
                case LedReportType.Led:
                    SetTabStyle(_tabItemLed, true);
                    SetTabStyle(_tabItemGroups, false);
                    SetTabStyle(_tabItemCows, false);

                    _ledReason.Visibility = ViewStates.Visible;
                    _ledAnimals.Visibility = ViewStates.Invisible;
                    _ledGroup.Visibility = ViewStates.Invisible;

                    break;
                case LedReportType.Groups:
                    SetTabStyle(_tabItemGroups, true);
                    SetTabStyle(_tabItemLed, false);
                    SetTabStyle(_tabItemCows, false);

                    _ledGroup.Visibility = ViewStates.Visible;
                    _ledReason.Visibility = ViewStates.Invisible;
                    _ledAnimals.Visibility = ViewStates.Invisible;
                    break;
                case LedReportType.Cows:
                    SetTabStyle((AppCompatImageButton)_tabItemCows, true);
                    SetTabStyle(_tabItemGroups, false);
                    SetTabStyle(_tabItemLed, false);

                    _ledAnimals.Visibility = ViewStates.Visible;
                    _ledGroup.Visibility = ViewStates.Invisible;
                    _ledReason.Visibility = ViewStates.Invisible;
                    break;
            }
        }
        /// <summary>
        /// A selected tab gets the app color as background and a white icon tint. An unselected tab
        /// gets the second color as background and a black tint.
        /// </summary>
        private void SetTabStyle(AppCompatImageButton tab, bool isSelected)
        {
            // Both colors are resolved on every call, so editing either literal here changes the
            // style of all three tabs.
            var appIconColor = AppThemeUtil.GetAppColor("#006F64");
            var grayIconColor = AppThemeUtil.GetAppColor("#EBEAEB");

            if (isSelected)
            {
                tab.SetBackgroundColor(appIconColor);
                tab.SetColorFilter(Color.White);
            }
            else
            {
                tab.SetBackgroundColor(grayIconColor);
                tab.SetColorFilter(Color.Black);
            }
        }
    }
}
