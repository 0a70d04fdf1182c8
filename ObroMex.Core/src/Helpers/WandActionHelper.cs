/*
 * Keeps the wand's last chosen action and its result items as static state, mirrored to the
 * user-account cache under the key "LastWandSession". InitializeHelper stores the app services and
 * reloads that state. Each mutating method creates the state if missing, changes it and writes the
 * whole object back. GetActionSelectionOptions builds the menu of fixed tag actions plus the data
 * service's working lists and marks the entry matching the stored action.
 */
using static ObroMex.Core.Converters.StaticConverters;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.ApiModels;
using ObroMex.Core.Models.Wand;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObroMex.Core.Helpers
{
    public static class WandActionHelper
    {
        public delegate Task NewActionSelectedDelegate(WandActionModel action);
        /// <summary>
        /// Raised by SetNewAction before the new action is stored.
        /// </summary>
        public static event NewActionSelectedDelegate OnNewActionSelected;

        public static WandLastResultReportParams LastResultParams { get; private set; }

        private static IAppServices _appServices;

        public static async Task InitializeHelper(IAppServices appServices)
        {
            // With null services nothing is stored or loaded, and any earlier state stays.
            if (appServices == null)
                return;

            _appServices = appServices;
            // LastResultParams is null when nothing is cached, until SetNewAction or one of the
            // result-item methods below creates it.
            await FetchLastActionParams();
        }

        public static async Task AddResultItem(WandResultReportItem reportItem)
        {
            if (LastResultParams == null)
                LastResultParams = new WandLastResultReportParams();
            LastResultParams.ResultItems.Add(reportItem);
            // The cached copy is replaced by the full current object, not just the added item.
            await CacheHelper.InsertObject("LastWandSession",
                    LastResultParams, CacheType.UserAccount);
        }
        public static async Task RemoveResultItem(WandResultReportItem reportItem)
        {
            if (LastResultParams == null)
                LastResultParams = new WandLastResultReportParams();
            // Removes the first item equal to reportItem under its type's equality. If none
            // matches, the list is unchanged but the cache is still rewritten.
            LastResultParams.ResultItems.Remove(reportItem);
            await CacheHelper.InsertObject("LastWandSession",
                    LastResultParams, CacheType.UserAccount);
        }
        public static async Task ClearResultItems()
        {
            if (LastResultParams == null)
                LastResultParams = new WandLastResultReportParams();
            LastResultParams.ResultItems.Clear();
            await CacheHelper.InsertObject("LastWandSession",
                    LastResultParams, CacheType.UserAccount);
        }

        public static async Task SetNewAction(WandActionModel action)
        {
            if (LastResultParams == null)
            {
                LastResultParams = new WandLastResultReportParams();
            }

            // The returned task is not awaited. Handlers run only up to their first await, and at
            // that point ActionModel still holds the previous action.
            OnNewActionSelected?.Invoke(action);

            LastResultParams.ActionModel = action;
            await CacheHelper.InsertObject("LastWandSession",
                    LastResultParams, CacheType.UserAccount);
        }
        public static async Task<List<WandActionModel>> GetActionSelectionOptions()
        {
            // A fresh list is built on every call, so IsSelected marks from earlier calls never
            // carry over.
            var resultList = await GetDefaultActionsOptions();

            // Add working lists
            if (_appServices?.DataService != null)
            {
                (await _appServices.DataService.GetWorkingLists())
                    .Data?.ForEach(workingItem =>
                    {
                        resultList.Add(ConvertWorkingList(workingItem));
                    });
            }

            WandActionModel lastAction = null;

            // Tag actions are matched by type and working lists by id; with nothing cached no
            // entry is marked.
            switch (LastResultParams?.ActionModel?.ActionType)
            {
                case WandActionType.AssignEid:
                case WandActionType.AssignFlex:
                case WandActionType.PairEidAndFlex:
                    lastAction = resultList.FirstOrDefault(action => action.ActionType == LastResultParams.ActionModel.ActionType);
                    break;
                case WandActionType.WorkingList:
                    lastAction = resultList.FirstOrDefault(action => action.WorkingListId == LastResultParams.ActionModel.WorkingListId);
                    break;
            }

            if (lastAction != null)
                lastAction.IsSelected = true;

            return resultList;
        }

        private static WandActionModel ConvertWorkingList(WorkingListApiModel workingItem)
        {
            // Settings without an AnimalId make the list report-based, and settings with one make
            // it animal-based. Both together give ReportAndAnimal. Empty settings match neither
            // Any and fall through to Animal.
            var reportWorkingList = workingItem.Settings.Any(settings =>
                !settings.AnimalId.HasValue);

            var animalWorkingList = workingItem.Settings.Any(settings =>
                settings.AnimalId.HasValue);

            WorkingListBasedOn basedOn;

            if (reportWorkingList && animalWorkingList)
            {
                basedOn = WorkingListBasedOn.ReportAndAnimal;
            }
            else if (reportWorkingList)
            {
                basedOn = WorkingListBasedOn.Report;
            }
            else
            {
                basedOn = WorkingListBasedOn.Animal;
            }

            return new WandActionModel
            {
                ActionType = WandActionType.WorkingList,
                IconName = "working_list",
                Title = workingItem.WorkingListName,
                WorkingListId = workingItem.Id ?? default,
                WorkingListBasedOn = basedOn
            };
        }

        private static Task<List<WandActionModel>> GetDefaultActionsOptions()
        {
            // Runs on the thread pool; the three entries always come in this order, and only
            // AssignEid has SpecialBorder.
            return Task.Run(() =>
            {
                var enterOpt =
                    new WandActionModel
                    {
                        ActionType = WandActionType.PairEidAndFlex,
                        Title = TextSourceConverter.GetTranslation("WandAction_AssignEidFlex"),
                        IconName = "pair_eid_and_flex"
                    };


                var assignFlex = new WandActionModel
                {
                    ActionType = WandActionType.AssignFlex,
                    Title = TextSourceConverter.GetTranslation("WandAction_AssignFlex"),
                    IconName = "tag_assign"
                };

                var assignEid = new WandActionModel
                {
                    ActionType = WandActionType.AssignEid,
                    Title = TextSourceConverter.GetTranslation("WandAction_AssignEid"),
                    IconName = "tag_assign",
                    SpecialBorder = true
                };

                return new List<WandActionModel>
                {
                     enterOpt,
                     assignFlex,
                     assignEid
                };
            });
        }

        private static async Task FetchLastActionParams()
        {
            LastResultParams = await CacheHelper
              .GetObject<WandLastResultReportParams>("LastWandSession", null, CacheType.UserAccount);
        }

        /// <summary>
        /// Requires InitializeHelper to have run with non-null services, because _appServices is
        /// used without a null check.
        /// </summary>
        public static async Task<List<WorkingListAnimalData>> GetWorkingListItems(int workingListId)
        {
            var workingListAnimals = await _appServices.DataService
                .GetWorkingListResults(workingListId);

            // An error result gives null, and so does missing Data or Animals; otherwise each
            // animal is wrapped in a new WorkingListAnimalData.
            if (workingListAnimals.HasError)
                return null;

            return workingListAnimals.Data?.Animals?.Select(animalData => new WorkingListAnimalData(animalData)).ToList();
        }
    }
}
