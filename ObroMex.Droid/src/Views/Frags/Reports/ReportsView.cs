/*
 * Hosts a single report and fits its options menu, a breeding-window dialog and its orientation
 * handling to whether the report is embedded. OnCreateView binds BreedingWindowDialogViewModel
 * and, through BindViewModel, IsEmbeddedReport; both setters act on the view at once. Embedded
 * reports get no options menu. Other reports get either a submenu of the view model's setup
 * entries, when there is more than one, or a share item. On rotation, an embedded report switches
 * between short and long display types instead of using the base behavior.
 */
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Reports;
using ObroMex.Core.ViewModels.Reports.Dialogs;
using ObroMex.Droid.CustomControls.Dialogs.BreedingWindow;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Reports
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("ReportsView")]
    public class ReportsView : BaseReportSingleFragment<ReportsViewModel>
    {
        #region Fields

        /// <summary>
        /// Kept from OnCreateOptionsMenu so ChangeOrientation can close it.
        /// </summary>
        private IMenu _sideMenu;
        private IMenuItem _moreActionsItem;
        private ISubMenu _subMenu;
        private bool _isEmbeddedReport;
        private BreedingWindowDialogView _breedingWindowDialog;
        private BreedingWindowDialogViewModel _breedingWindowDialogViewModel;

        #endregion

        #region Overriden properties

        protected override int ResId => Resource.Layout.F1ReportSingle;

        #endregion

        #region Public properties

        /// <summary>
        /// Embedded reports get no options menu; InvalidateOptionsMenu rebuilds the menu so the
        /// change shows at once.
        /// </summary>
        public bool IsEmbeddedReport
        {
            get => _isEmbeddedReport;
            set
            {
                _isEmbeddedReport = value;
                HasOptionsMenu = !value;
                Activity.InvalidateOptionsMenu();
            }
        }

        public BreedingWindowDialogViewModel BreedingWindowDialogViewModel
        {
            get => _breedingWindowDialogViewModel;
            // Each assignment first closes any open dialog, so at most one is shown; a null value
            // only closes it.
            set
            {
                _breedingWindowDialogViewModel = value;

                if (_breedingWindowDialog != null)
                {
                    _breedingWindowDialog.Dismiss();
                    _breedingWindowDialog = null;
                }

                if (_breedingWindowDialogViewModel != null)
                {
                    _breedingWindowDialog = new BreedingWindowDialogView { ViewModel = _breedingWindowDialogViewModel };

                    // Shown in its own fragment transaction under a fixed tag.
                    _breedingWindowDialog.Show(FragmentManager.BeginTransaction(), "breedingWindowDialog");
                }
            }
        }

        #endregion

        #region Overriden methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // CurrentRootView is set by the base OnCreateView, which must run before this line.
            CurrentRootView.AddGradientBackGround();
            ParentActivity.HideActionBar(false);
            
            // The dialog opens as soon as the bound view model holds a dialog view model.
            var bindingSet = this.CreateBindingSet<ReportsView, ReportsViewModel>();
            bindingSet.Bind(this).For(v => v.BreedingWindowDialogViewModel).To(vm => vm.BreedingWindowDialogViewModel);
            bindingSet.Apply();

            BindViewModel();

            return CurrentRootView;
        }

        protected override void BindViewModel()
        {
            base.BindViewModel();

            var bindingSet = this.CreateBindingSet<ReportsView, ReportsViewModel>();
            bindingSet.Bind(this).For(v => v.IsEmbeddedReport).To(vm => vm.IsEmbeddedReport);

            bindingSet.Apply();
        }

        protected override void ViewModelInitialized()
        {
            base.ViewModelInitialized();

            // Applies the same menu rule as the IsEmbeddedReport setter again once the view model
            // is initialized.
            HasOptionsMenu = !IsEmbeddedReport;
            Activity.InvalidateOptionsMenu();
        }

        #endregion

        #region Menu	

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Stored so ChangeOrientation can close it later.
            _sideMenu = menu;

            menu.FindItem(Resource.Id.action_reports_calendar_mode).SetVisible(false);

            // More than one setup entry produces a submenu; an empty list or a single entry
            // produces the share item instead.
            if (ViewModel.LedSetupMenus.IsNotNullOrEmpty() && ViewModel.LedSetupMenus.Count > 1)
            {
                inflater.Inflate(Resource.Menu.menu_setup, menu);

                _moreActionsItem = menu.FindItem(Resource.Id.setup_menu);
                _subMenu = _moreActionsItem.SubMenu;

                for (int i = 0; i <= ViewModel.LedSetupMenus.Count - 1; ++i)
                {
                    // Group, id and order all equal the entry index; for example, the third entry
                    // gets 2. OnOptionsItemSelected uses that order to find the entry again.
                    _subMenu.Add(i, i, i, ViewModel?.LedSetupMenus[i]?.Title);
                }
            }
            else
            {
                inflater.Inflate(Resource.Menu.menu_share, menu);
                IMenuItem shareMenu = menu.FindItem(Resource.Id.share_menu);
                shareMenu.Icon.SetColorFilterCompat(Android.Graphics.Color.White, Android.Graphics.PorterDuff.Mode.SrcIn);
                shareMenu.SetTitle(TextSourceValueConverter.Instance.GetTranslation("SharingFile_ShareMenuItem"));
            }

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (!item.HasSubMenu)
            {
                // Any item without a submenu runs the LedSetupMenus command at the item's Order
                // and passes the report id.
                ViewModel?.LedSetupMenus?[item.Order].Command?.Execute(ViewModel?.ReportId);
            }
            else if(item.ItemId == Resource.Id.share_menu)
            {
                ViewModel.ShareCommand.Execute(null);
            }

            return base.OnOptionsItemSelected(item);
        }
        #endregion

        #region Orientation

        protected override void ChangeOrientation(Orientation orientation)
        {
            if (!IsEmbeddedReport)
            {
                // Non-embedded reports keep the base orientation behavior.
                base.ChangeOrientation(orientation);
            }
            else
            {
                // An embedded report changes only its level of detail: portrait shows Short, and
                // any other orientation shows Long.
                ReportType dislayType = ReportType.Short;

                if (orientation != Orientation.Portrait)
                {
                    dislayType = ReportType.Long;
                }

                // ChangeDisplayType is called only when the type actually changes.
                if (ViewModel.ReportDisplayType != dislayType)
                {
                    ViewModel.ChangeDisplayType(dislayType);
                }
            }

            // After every orientation change, the stored options menu is closed if one was
            // created.
            _sideMenu?.Close();
        }

        #endregion
    }
}
