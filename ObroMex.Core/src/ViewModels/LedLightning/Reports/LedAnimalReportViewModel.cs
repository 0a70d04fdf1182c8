/*
 * Builds the by-animal LED report. ClearStaleData empties the list at once, then a worker task
 * runs if the source has items. It sends an analytics event and groups every item under a single
 * category wrapper with the cow icon. Each item is wrapped with the base OnSelectItem handler and
 * with colours chosen from its IsLedOn flag. The finished one-element collection then replaces the
 * bound list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.LedLightning;
using ObroMex.Core.Models.LedLightning.Wrappers;

namespace ObroMex.Core.ViewModels.LedLightning.Reports
{
    public class LedAnimalReportViewModel : LedReportBaseViewModel
    {
        #region Fields

        private ObservableCollection<LedItemCategoryWrapper> _ledReportItemsByAnimal;

        #endregion

        /// <summary>
        /// The refresh action and items go to the base class, and the selection callback is stored
        /// in SelectItemAction.
        /// </summary>
        public LedAnimalReportViewModel(Func<Task> refreshAction, List<LedReportItem> itemSource, Action<LedReportItem> selectItemAction)
            : base(refreshAction, itemSource)
        {
            SelectItemAction = selectItemAction;           
        }

        #region Properties

        public ObservableCollection<LedItemCategoryWrapper> LedReportItemsByAnimal
        {
            get => _ledReportItemsByAnimal;
            set => SetProperty(ref _ledReportItemsByAnimal, value);
        }

        #endregion

        #region Methods

        public override Task InitializeData()
        {
			ClearStaleData();

			return Task.Run(() =>
			{
				// An empty source leaves the list empty and sends no event.
				if (ItemSource.Any())
				{
		            AppServices.AnalyticBizModelProvider.TrackEvent("led_lightning", "turning_off_led", "by_animal");

					// The title is resolved through the IoC provider with null checks, so it is
					// null when no localization service is available.
					var tempWrapper =
						new LedItemCategoryWrapper(TurnLedOffAction)
						{
							Title = MvvmCross.Mvx.IoCProvider?.Resolve<ILocalizationService>()?.TextSource["LedReport_Animals_Item_Title"],
							LeftIcon = "cow"
						};

					ItemSource.ForEach(item => 
					{
						tempWrapper.AddNewItem(
						new LedReportItemWrapper<LedReportItem>(OnSelectItem, item, EntityColor(item.IsLedOn), TextColor(item.IsLedOn)));
					});

				    LedReportItemsByAnimal = new ObservableCollection<LedItemCategoryWrapper>
				    {
				        tempWrapper
				    };
				}
			});			
        }

		public override void ClearStaleData()
		{
			LedReportItemsByAnimal = new ObservableCollection<LedItemCategoryWrapper>();
		}

        #endregion
    }
}
