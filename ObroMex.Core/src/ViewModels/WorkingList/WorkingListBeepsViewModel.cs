/*
 * Holds a row of five beep items that acts as a count selector. Picking an item selects it and
 * every item before it, and NumberOfBeeps records the resulting count.
 */
using System.Collections.ObjectModel;

using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.Wrappers;

namespace ObroMex.Core.ViewModels.WorkingList
{
    public class WorkingListBeepsViewModel : BaseViewModel<InitParams>
    {
		private const int MaxNumberOfBeeps = 5;

		private ObservableCollection<WorkingListBeepsWrapper> _beepsList;

        public ObservableCollection<WorkingListBeepsWrapper> BeepsList
        {
            get { return _beepsList; }
            set { SetProperty(ref _beepsList, value); }
        }        
		public int NumberOfBeeps { get; private set; }

		public WorkingListBeepsViewModel(int numberOfBeeps)
        {
			BeepsList = new ObservableCollection<WorkingListBeepsWrapper>();

            // Items below numberOfBeeps start selected: 3 selects values 0, 1 and 2, and 0 selects
            // none. Anything above 5 selects all five, but NumberOfBeeps keeps the value passed
            // in.
            for (int i = 0; i < MaxNumberOfBeeps; i++)
            {
                var currentBeepItem = new WorkingListBeepItem
                {
                    IsSelected = i <= numberOfBeeps - 1,
                    Value = i
                };

				var beepWrapper = new WorkingListBeepsWrapper(currentBeepItem, OnItemClicked);
				BeepsList.Add(beepWrapper);
            }

			NumberOfBeeps = numberOfBeeps;
		}
        void OnItemClicked(WorkingListBeepItem selectedItem)
        {
            foreach (var beepWrapper in BeepsList)
            {
                // Clicking value 2 selects 0 to 2 and clears 3 and 4, giving NumberOfBeeps 3.
                beepWrapper.Item.IsSelected = beepWrapper.Item.Value <= selectedItem.Value;
            }

            NumberOfBeeps = selectedItem.Value + 1;
		}
    }
}
