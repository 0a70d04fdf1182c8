/*
 * Hosts the LED report screen. It loads the report from the data service, turns each animal into a
 * LedReportItem and shares that one list with three tab view models (by reason, by group, by
 * animal), which build their own views of it in parallel. Each tab gets LoadReport as its refresh
 * action and ShowMiniCowCard as its selection action. A refresh or a turn-off in any tab therefore
 * reloads the whole report, and selecting an animal opens its mini card as the current dialog. The
 * toolbar shows the title, a cow icon and the animal count, and its left text follows the selected
 * tab.
 */
namespace ObroMex.Core.ViewModels.LedLightning.Reports
{
    using Interfaces;
    using Models.LedLightning;
    using Models.Wrappers;
    using System.Linq;
    using Helpers;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Enums;
    using MvvmCross.Commands;

    public class LedLightningReportViewModel : BaseViewModel<Models.Infra.InitParams>
    {
        #region private members 
        private CardToolbarWrapper _toolbarViewModel;
        private IDialogViewModel _currentDialogVm;
        private List<LedReportItem> _ledReportItems;
        private LedReasonReportViewModel _ledReasonViewModel;
        private LedGroupReportViewModel _ledGroupViewModel;
        private LedAnimalReportViewModel _ledAnimalViewModel;
        private LedReportType _selectedLedReportType;
        private ICommand _selectedTabCommand;
        #endregion

        #region Public Properties
        public CardToolbarWrapper ToolbarViewModel
        {
            get => _toolbarViewModel;
            set => SetProperty(ref _toolbarViewModel, value);
        }

        public IDialogViewModel CurrentDialogVm
        {
            get => _currentDialogVm;
            set => SetProperty(ref _currentDialogVm, value);
        }

        public List<LedReportItem> LedReportItems
        {
            get => _ledReportItems;
            set => SetProperty(ref _ledReportItems, value);
        }

        public LedReasonReportViewModel LedReasonViewModel
        {
            get => _ledReasonViewModel;
            set => SetProperty(ref _ledReasonViewModel, value);
        }
        public LedGroupReportViewModel LedGroupViewModel
        {
            get => _ledGroupViewModel;
            set => SetProperty(ref _ledGroupViewModel, value);
        }

        public LedAnimalReportViewModel LedAnimalViewModel
        {
            get => _ledAnimalViewModel;
            set => SetProperty(ref _ledAnimalViewModel, value);
        }

        public LedReportType SelectedLedReportType
        {
            get => _selectedLedReportType;
            set => SetProperty(ref _selectedLedReportType, value);
        }

        /// <summary>
        /// The view passes the tab as an int, which is cast straight to LedReportType, so tab
        /// indices must match the enum values.
        /// </summary>
        public ICommand SelectedTabCommand =>
            _selectedTabCommand ?? (_selectedTabCommand = new MvxCommand<int>(tabId => SetSelectedTab((LedReportType)tabId)));

        #endregion

        #region ctor
        /// <summary>
        /// The toolbar and the three tabs; each tab reloads the report on refresh and opens the mini cow card
        /// for a chosen animal.
        /// </summary>
        public LedLightningReportViewModel()
        {
            ToolbarViewModel = new CardToolbarWrapper(null, null);
            // The item sources start null; InitDataInTabs fills them after each load.
            LedReasonViewModel = new LedReasonReportViewModel(LoadReport, null, ShowMiniCowCard);
            LedGroupViewModel = new LedGroupReportViewModel(LoadReport, null, ShowMiniCowCard);
            LedAnimalViewModel = new LedAnimalReportViewModel(LoadReport, null, ShowMiniCowCard);
        }
        #endregion

        #region Overrides
        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadReport();
        }

        private async Task LoadReport()
        {
            IsLoading = true;
            var response = await AppServices.DataService.GetLedLightningReport();
            // On error the user sees a server error, and the current items and tabs are left as
            // they were.
            if (response.HasError)
            {
                ErrorHelper.ShowInternalServerError();
                return;
            }

            // When Data is null the previous list is kept, and the tabs rebuild from it.
            if (response.Data != null)
            {
                LedReportItems = response.Data.Animals?.Select(a => new LedReportItem(a)).ToList();
            }

            SetupToolbar();
            await InitDataInTabs();
            IsLoading = false;
        }

        public override void OnNavigateFrom()
        {
            // Drops any open mini card when leaving the screen.
            CurrentDialogVm = null;
            base.OnNavigateFrom();
        }
        #endregion

        #region Private Methods
        private async Task InitDataInTabs()
        {
            // All three tabs get the same list instance. Each tab's InitializeData starts its work
            // on the thread pool, so the three builds run together and this method waits for all
            // of them.
            LedReasonViewModel.ItemSource = LedGroupViewModel.ItemSource = LedAnimalViewModel.ItemSource = LedReportItems;
            var taskOne = LedReasonViewModel.InitializeData();
            var taskTwo = LedGroupViewModel.InitializeData();
            var taskThree = LedAnimalViewModel.InitializeData();
            await Task.WhenAll(taskOne, taskTwo, taskThree);
        }
        private void SetSelectedTab(LedReportType tabId)
        {
            // Reselecting the current tab does nothing. InitCurrentTab is only reached when the
            // tab changes, so the toolbar's left text stays unset until the first change.
            if (SelectedLedReportType == tabId)
            {
                return;
            }

            SelectedLedReportType = tabId;
            InitCurrentTab();
        }

        private void ShowMiniCowCard(LedReportItem item)
        {
            // Setting CurrentDialogVm is what shows the card; LoadReport is passed so that a
            // turn-off from the card reloads the report.
            CurrentDialogVm = new LedMiniCowCardViewModel(item, LoadReport);
        }

        private void InitCurrentTab()
        {
            // A value outside the three cases leaves the left text unchanged.
            switch (SelectedLedReportType)
            {
                case LedReportType.Led:
                    ToolbarViewModel.LeftText = TextSource["Led_Reason"];
                    break;
                case LedReportType.Groups:
                    ToolbarViewModel.LeftText = TextSource["Led_Group"];
                    break;
                case LedReportType.Cows:
                    ToolbarViewModel.LeftText = TextSource["Led_Animals"];
                    break;
            }
        }

        private void SetupToolbar()
        {
            Title = TextSource["LedReport_Title"];
            ToolbarViewModel.HasLeftIcon = false;
            ToolbarViewModel.HasRightIcon = true;
            ToolbarViewModel.RightIcon = Constants.Icons.COW;
            // Example: 12 items show "12"; a null list shows "0".
            ToolbarViewModel.RightText = LedReportItems?.Count.ToString() ?? "0";
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the toolbar and tab view models after the base teardown.
            ToolbarViewModel = null;
            LedReasonViewModel = null;
            LedGroupViewModel = null;
            LedAnimalViewModel = null;
        }
        #endregion
    }
}
