/*
 * Wand reader for a single working list, running in read mode 3. It keeps a snapshot of the list's
 * animals in a bag that a 10-minute timer replaces by calling FetchWorkingListResults; until the
 * first fetch, whether called directly or by the timer, the bag is empty and every tag counts as
 * not listed. Each tag payload from the base read loop is looked up in that snapshot. A listed
 * animal gets an "In List" display and its configured beeps. An unlisted one shows "Not In List"
 * and is built as manual data from search entities, animal info and the breeding timeline, or
 * marked unassigned. The resulting item is raised through OnNewReadItem, with the loading callback
 * set true before the lookup and false after.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.WorkingList;
using System.Timers;

namespace ObroMex.Core.Models.Wand.WandReaders
{
    public class WorkingListWandReader : WandReader
    {
        private readonly Action<bool> _setIsLoading;
        private readonly int _workingListId;
        private readonly Timer _fetchDataTimer;
        public override event NewReadItemDelegate OnNewReadItem;

        protected override int ReadMode { get; } = 3;

        /// <summary>
        /// Replaced as a whole on each fetch instead of being changed in place, so a lookup
        /// enumerates either the old or the new snapshot.
        /// </summary>
        private ConcurrentBag<WorkingListAnimalData> _animalsData = new ConcurrentBag<WorkingListAnimalData>();

        protected override Func<string, Task> OnReadIncoming => Wand_OnReadIncoming;

        public WorkingListWandReader(IAppServices appServices, Action<bool> setIsLoading, int workingListId) : base(appServices)
        {
            _setIsLoading = setIsLoading;
            _workingListId = workingListId;
            // The timer starts here, so the first automatic refresh happens 10 minutes after
            // construction.
            _fetchDataTimer = new Timer(600000); //10 Min
            _fetchDataTimer.Elapsed += FetchDataTimer_Elapsed;
            _fetchDataTimer.Enabled = true;
        }

        public void StopFetch()
        {
            // Only stops further refreshes; the Elapsed handler stays attached and the timer is
            // not disposed.
            _fetchDataTimer.Enabled = false;
        }

        public async Task FetchWorkingListResults()
        {
            var animalsData = await WandActionHelper.GetWorkingListItems(_workingListId);
            // A null result keeps the previous snapshot.
            if (animalsData != null)
            {
                _animalsData = new ConcurrentBag<WorkingListAnimalData>(animalsData);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timer elapses and swaps the snapshot reference
        /// there.
        /// </summary>
        private async void FetchDataTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            await FetchWorkingListResults();
        }

        private async Task Wand_OnReadIncoming(string eidTagNumber)
        {
            // Without a subscriber the tag is ignored entirely: no loading state, display or beep.
            if (OnNewReadItem == null)
                return;

            _setIsLoading?.Invoke(true);

            // Matches on exact RFID tag text and takes the first hit.
            var animalData = _animalsData.FirstOrDefault(animal => animal.RfIdTagNumber == eidTagNumber);

            if (animalData == null)
            {
                await WandService.DisplayText("Not In List");
                var foundedSearchEntity = await GetSearchEntityByEidTag(eidTagNumber);
                if (foundedSearchEntity != null)
                {
                    //Handle data for display
                    var animalResponse = await AppServices.DataService.GetAnimalInfo(foundedSearchEntity.EntityId);
                    // A non-numeric alias leaves RenrevelTagNumber at 0.
                    int.TryParse(foundedSearchEntity.EntityAlias, out int renrevelTagNumber);
                    animalData = new WorkingListAnimalData
                    {
                        AnimalId = foundedSearchEntity.EntityId,
                        AnimalName = foundedSearchEntity.EntityName,
                        AppearInReports = new List<WandReportModel>(),
                        RfIdTagNumber = eidTagNumber,
                        RenrevelTagNumber = renrevelTagNumber,
                        ManualData = true
                    };
                    // Group and status are filled only when animal info returned data; a null
                    // status becomes its type's default.
                    if (animalResponse?.Data != null)
                    {
                        animalData.GroupName = animalResponse.Data.GroupName;
                        animalData.Status = animalResponse.Data.Status.GetValueOrDefault();
                    }

                    // Only BeefBreeding animals get DimOrAge, taken from the timeline's Dim; other
                    // operation types leave it at its default.
                    if (foundedSearchEntity.OperationType == BeefOperationType.BeefBreeding)
                    {
                        var animalTimelineResponse = await AppServices.DataService.GetAnimalTimelineBreeding(foundedSearchEntity.EntityId);
                        if (animalTimelineResponse.HasData)
                        {
                            animalData.DimOrAge = animalTimelineResponse.Data.Dim;
                        }
                    }
                }
                else
                {
                    // A tag matching no search entity yields an unassigned item that carries only
                    // the tag number.
                    animalData = new WorkingListAnimalData
                    {
                        Unassigned = true,
                        RfIdTagNumber = eidTagNumber,
                        ManualData = true
                    };
                }
            }
            else
            {
                await WandService.DisplayText("In List");
                // Pauses half a second between the display text and the beeps.
                await Task.Delay(500);
                await WandService.BeepAsync(400, 200, animalData.NumberOfBeeps, true);
            }
            
            // The subscriber is checked again because it may have been removed during the awaits
            // above.
            if (this.OnNewReadItem != null)
            {
                await OnNewReadItem.Invoke(animalData);
            }

            _setIsLoading?.Invoke(false);
        }
    }
}
