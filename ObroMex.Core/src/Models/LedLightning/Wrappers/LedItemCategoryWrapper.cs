/*
 * Groups wrapped LED report items under one titled category. AddNewItem shows the turn-off button
 * as soon as any added item has its LED on, and it never hides the button again. The turn-off
 * command picks the items whose LED is on and passes them to the callback given to the
 * constructor.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;


namespace ObroMex.Core.Models.LedLightning.Wrappers
{
    public class LedItemCategoryWrapper : MvxNotifyPropertyChanged
    {
        public int Length => LedReportItemsByFilter.Count;

        /// <summary>
        /// This callback, supplied by the owner, does the actual turn-off. When it is null, the
        /// command filters the items and then stops.
        /// </summary>
        private Func<List<LedReportItem>, Task> TurnLedOffAction;
        
        private bool _isTurnOffLedVisible;
        public bool IsTurnOffLedVisible
        {
            get => _isTurnOffLedVisible;
            set => SetProperty(ref _isTurnOffLedVisible, value);
        }

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _leftIcon;
        public string LeftIcon
        {
            get => _leftIcon;
            set => SetProperty(ref _leftIcon, value);
        }

        private List<LedReportItemWrapper<LedReportItem>> _ledReportItemsByFilter;
        public List<LedReportItemWrapper<LedReportItem>> LedReportItemsByFilter
        {
            get => _ledReportItemsByFilter;
            set => SetProperty(ref _ledReportItemsByFilter, value);
        }

        public LedItemCategoryWrapper(Func<List<LedReportItem>, Task> _turnLedOffAction)
        {
            // Starting with an empty list lets AddNewItem add without a null check.
            LedReportItemsByFilter = new List<LedReportItemWrapper<LedReportItem>>();
            TurnLedOffAction = _turnLedOffAction;

        }

        private ICommand _turnLedOff;
        public ICommand TurnLedOffCommand => _turnLedOff ?? (_turnLedOff = new MvxAsyncCommand(async () =>
        {
          var liveItems =await GetTurnedOnAnimals();
            if (TurnLedOffAction != null)
                await TurnLedOffAction(liveItems);
        }));

        /// <summary>
        /// Adding to the list raises no change for LedReportItemsByFilter or Length, so bindings
        /// see new items only when they read the list again.
        /// </summary>
        public void AddNewItem(LedReportItemWrapper<LedReportItem> item)
        {
            if (!IsTurnOffLedVisible && item.Item.IsLedOn)
            {
                IsTurnOffLedVisible = true;
            }

            LedReportItemsByFilter.Add(item);
        }


        /// <summary>
        /// Filters on a thread-pool task and returns the items whose LED is on, or null if the list
        /// itself is null.
        /// </summary>
        private Task<List<LedReportItem>> GetTurnedOnAnimals()
        {
            return Task.Run(() => LedReportItemsByFilter?.Where(i => i.Item.IsLedOn).Select(item => item?.Item).ToList());
        }

    }
}
