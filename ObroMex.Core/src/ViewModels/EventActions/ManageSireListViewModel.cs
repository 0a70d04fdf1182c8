/*
 * Shows the cached sire list and lets the user add, edit or remove sires. Each navigation to the
 * page reloads the list from the cache service and subscribes to its SireListChanged event, which
 * reloads again; leaving the page unsubscribes. Every row carries remove and edit actions keyed by
 * the sire id: remove calls the data service and drops the row or reports the failure, and edit
 * passes the row's values as JSON to the new-sire page, which also handles adding.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.Wrappers;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class ManageSireListViewModel : ActionBaseViewModel
    {
        private List<SireModelWrapper> _sireListItems;
        private ICommand _addSireCommand;

        public List<SireModelWrapper> SireListItems
        {
            get => _sireListItems;
            set => SetProperty(ref _sireListItems, value);
        }

        public ICommand AddSireCommand
        {
            get
            {
                _addSireCommand = _addSireCommand ?? new MvvmCross.Commands.MvxAsyncCommand(OnAddSire);
                return _addSireCommand;
            }
        }

        private async Task OnAddSire()
        {
            await AppServices.NavigationService.NavigateToView<NewSireViewModel>();
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // This page fetches no event metadata; it only sets the title carried by EventAction.
            EventAction = new EventActionModel
            {
                EventName = TextSource["EventActionView_ManageSireList"]
            };
        }

        public override async void OnNavigateTo()
        {
            try
            {
                base.OnNavigateTo();
                // IsLoading covers the refresh; the finally block clears it even when RefreshData
                // throws, and any exception is logged instead of escaping this async void method.
                IsLoading = true;
                await RefreshData();
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
            base.OnNavigateTo();
            // Subscribed after the first load and paired with the unsubscribe in OnNavigateFrom,
            // so the handler is attached only while the page is shown.
            AppServices.CacheService.SireListChanged += CacheService_SireListChanged;
        }

        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();
            AppServices.CacheService.SireListChanged -= CacheService_SireListChanged;
        }

        protected override void RaiseRefreshMessage()
        {
            // avoid refresh every close cow bottom sheet, because of interred status
        }

        /// <summary>
        /// async void event handler; a failure in RefreshData here is caught and logged.
        /// </summary>
        private async void CacheService_SireListChanged()
        {
            try
            {
                await RefreshData();
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
        }

        private async Task RefreshData()
        {
            var allSire = new List<SireModel>();
            var data = await AppServices.CacheService.GetAllSireLists();
            // A null response, payload or result leaves an empty list, so the page shows no rows
            // instead of failing.
            if (data?.Data?.Result != null)
                allSire = data.Data.Result;

            // Null entries map to null rows through MapSireModel.
            SireListItems = allSire.Select(MapSireModel).ToList();
        }

        private SireModelWrapper MapSireModel(SireModel sireModel)
        {
            if (sireModel == null)
                return null;
            return new SireModelWrapper
            {
                Id = sireModel.Id,
                DisplayTitle = sireModel.Name,
                DisplayValue = sireModel.Number,
                ActionItems = GetRowActonList(sireModel.Id)
            };
        }

        private List<ReportActionItem> GetRowActonList(int entityId)
        {
            // Both actions carry the same sire id, which the handlers use to find the row and call
            // the data service.
            return new List<ReportActionItem> {
                new ReportActionItem
                {
                    EntityId = entityId,
                    IconName = "remove",
                    OnRowAction = OnRemoveSire
                },
                new ReportActionItem
                {
                    EntityId = entityId,
                    IconName = "edit",
                    OnRowAction = OnEditSire
                }
            };
        }

        private async Task OnRemoveSire(ReportActionItem obj)
        {
            try
            {
                // Set before the null check so the finally block also resets the flag for a null
                // item.
                IsLoading = true;

                if (obj == null)
                    return;
                var result = await AppServices.DataService.RemoveSire(obj.EntityId);

                var item = SireListItems?.FirstOrDefault(r => r.Id == obj.EntityId);
                // The row is dropped only when the call succeeded and the row is still shown; an
                // error, or a success for a row no longer listed, shows the error message and
                // reloads from the cache.
                if (!result.HasError && item != null)
                {
                    SireListItems.Remove(item);
                    // Remove changed the list in place; assigning a new copy gives the property a
                    // new reference so bound views are told of the change.
                    SireListItems = new List<SireModelWrapper>(_sireListItems);
                }
                else
                {
                    ErrorHelper.ShowErrorModel(result, "BullError_DeleteBullFailed", "GuardianSans-Medium", "GuardianSans-Light", "caution");
                    await RefreshData();
                }
            }

            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task OnEditSire(ReportActionItem obj)
        {
            // The wrapper's DisplayTitle and DisplayValue are mapped back to Name and Number,
            // rebuilding the SireModel that was shown.
            var item = _sireListItems.FirstOrDefault(s => s.Id == obj.EntityId);

            var param = new InitParamsWithType<Enums.ClientNavigation>
            {
                JsonParams = JsonConvert.SerializeObject(new SireModel
                {
                    Id = item.Id,
                    Name = item.DisplayTitle,
                    Number = item.DisplayValue
                })
            };
            await AppServices.NavigationService.NavigateToView<NewSireViewModel, InitParamsWithType<Enums.ClientNavigation>>(param);
        }
    }
}
