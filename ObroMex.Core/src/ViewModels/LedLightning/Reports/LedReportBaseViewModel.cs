/*
 * Shared base for the report tabs. It holds the item list, the refresh action supplied by the
 * screen and the selection action set by each subclass. It gives subclasses helpers for selection,
 * bulk LED turn-off, colours for an item's LED state, and a refresh that raises IsBusy while it
 * runs. Subclasses implement InitializeData to build their view of ItemSource and ClearStaleData
 * to reset it.
 */
namespace ObroMex.Core.ViewModels.LedLightning.Reports
{
    using Models.LedLightning;
    using Models.Infra;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using ObroMex.Core.Enums;
    using ObroMex.Core.Helpers;
    using MvvmCross.Commands;

    public abstract class LedReportBaseViewModel : BaseViewModel<InitParams>
    {
        #region private memebers 
        /// <summary>
        /// Assigned by subclass constructors; OnSelectItem does nothing while it is null.
        /// </summary>
        protected Action<LedReportItem> SelectItemAction;
        private  List<LedReportItem> _itemSource;
        private readonly Func<Task> _refreshAction;
        private ICommand _refreshCommand;
        private bool _isBusy;
        #endregion

        #region Abstract methods
        public abstract Task InitializeData();
        public abstract void ClearStaleData();
        #endregion

        #region Public Properties
        public List<LedReportItem> ItemSource
        {
            get => _itemSource;
            set => SetProperty(ref _itemSource, value);
        }

        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new MvxAsyncCommand(ExecuteRefreshCommand));

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }
        #endregion
        #region ctor
        protected LedReportBaseViewModel(Func<Task> refreshAction, List<LedReportItem> itemSource)
        {
            _refreshAction = refreshAction;
            ItemSource = itemSource;
        }
        #endregion
        #region Protected Methods
        protected void OnSelectItem(LedReportItem item)
        {
            SelectItemAction?.Invoke(item);
        }

        protected async Task TurnLedOffAction(List<LedReportItem> animalsToTurnOff)
        {
            // View-only users get no request, no notice and no refresh.
            if (IsViewOnlyUser)
            {
                return;
            }
            // Sends the ids of all animals passed in, in one request.
            var model = new TurnOffLedModel
            {
                AnimalIds = animalsToTurnOff.Select(animal => animal.AnimalId).ToList()
            };

            var response = await AppServices.DataService.TurnOffLed(model);
            if (!response.HasError)
            {
                AppServices.NotifyUserProvider.ShowDone();
            }
            else
            {
                AppServices.NotifyUserProvider.ShowError(TextSource["General_Failed"], TextSource["General_InternalServerError"]);
            }
            
            // The report reloads after both success and failure.
            await Refresh();
        }
        /// <summary>
        /// TextColor and EntityColor are applied together to each item wrapper, both chosen by the
        /// same LED state.
        /// </summary>
        protected string TextColor(bool isLedOn)
        {
            return isLedOn ? "#FFFFFF" : "#59595C";
        }

        protected string EntityColor(bool isLedOn)
        {
            return isLedOn ? "#1999D6" : "#EBEAEB";
        }

        protected virtual async Task Refresh()
        {
            IsBusy = true;
            // Task.Run unwraps the returned task, so IsBusy stays true until the refresh action's
            // task finishes.
            await Task.Run(() => _refreshAction?.Invoke());
            IsBusy = false;
        }
        #endregion
        #region Private Method
        private async Task ExecuteRefreshCommand()
        {
            await Refresh();
        }
        #endregion
    }
}
