/*
 * Shared base for the three report views. CreateSortingReport picks a subclass from the view
 * option. Each subclass's GetSortingReportPens walks the response rows, calls GetSortingReportPen
 * to find or create a pen by its display value, and calls AddAnimalToPenGroup to turn the row into
 * an AnimalItem. Pens accumulate in _sortingReportPens, which each build clears first, and the
 * same list instance is returned, so a later build changes an earlier result. ViewModel must be
 * set before building, because every AnimalItem captures its selection command.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.ViewModels.SortingGate.SortingReport
{
    public abstract class BaseSortingReport : ISortingReportFactory
    {
		public SortingReportViewModel ViewModel { get; set; }
		protected List<SortingReportPenModel> _sortingReportPens { get; set; }

		protected BaseSortingReport()
		{
			_sortingReportPens = new List<SortingReportPenModel>();
		}

		/// <summary>
		/// Returns null for any option other than the three listed.
		/// </summary>
		public static ISortingReportFactory CreateSortingReport(SortingReportViewByOption viewByOption)
		{
			switch (viewByOption)
			{
				case SortingReportViewByOption.AnimalNumber:
					return new AnimalSortingReport();
				case SortingReportViewByOption.SortingReason:
					return new SortingReasonSortingReport();
				case SortingReportViewByOption.Group:
					return new GroupSortingReport();
				default:
					return default;
			}
		}
		
		/// <summary>
		/// Pens are matched by the SortingPenCalculation string with a linear search. Each pen is
		/// created by its first row, so pens keep the order in which they first appear.
		/// </summary>
		protected SortingReportPenModel GetSortingReportPen(SortingReportRowModel reportResponseRow)
        {
            var sortingPenDisplayValue = reportResponseRow.SortingPenCalculation;

            var sortingPen = _sortingReportPens.FirstOrDefault(p => p.SortingPenId == sortingPenDisplayValue);

            if (sortingPen == null)
            {
                sortingPen = AddSortingPen(sortingPenDisplayValue);
            }

            return sortingPen;
        }

        /// <summary>
        /// The header is the translated "SortingPen" word, a space, then the value, for example the
        /// translation followed by " 3". The group collection is created here so callers can add to
        /// it right away.
        /// </summary>
        protected SortingReportPenModel AddSortingPen(string sortingPenDisplayValue)
        {
            var sortingPen = new SortingReportPenModel
            {
                SortingPenId = sortingPenDisplayValue, 
                SortingPenHeader = $"{TextSourceValueConverter.Instance.GetTranslation("SortingPen")} {sortingPenDisplayValue}",
                SortingReportPenGroupModelItems = new MvvmCross.ViewModels.MvxObservableCollection<SortingReportPenGroupModel>()
            };
                    
            _sortingReportPens.Add(sortingPen);
            
            return sortingPen;
        }

        protected void AddAnimalToPenGroup(SortingReportRowModel reportResponseRow, SortingReportPenGroupModel sortingReportPenGroup)
        {
	        // A null row or group is logged and skipped, so the build does not throw.
	        if (reportResponseRow == null || sortingReportPenGroup == null)
	        {
		        MvvmCross.Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak("reportResponseRow or sortingReportPenGroup are null");
		        return;
	        }
	        
	        // If the id does not parse, entityId stays 0, which the animal dialog treats as having
	        // no cow card.
	        int.TryParse(reportResponseRow.CowDatabaseIDCalculation, out int entityId);
            // A missing flag counts as false. A true value turns the item text red.
            var sortedBeforeCalculation = reportResponseRow.SortedBeforeCalculation ?? false;
	        
            sortingReportPenGroup.AnimalItems.Add(new AnimalItem
            {
                EntityId = entityId,
                AnimalId = reportResponseRow.AnimalIDCalculation,
                AnimalSortedStatus = reportResponseRow.SortedCalculation,
                AnimalGroup = reportResponseRow.GroupByShiftCalculation,
                DimAge = reportResponseRow.DIMAgeCalculation,
                LactationStatus = reportResponseRow.LactationStatusCalculation,
                SortingComment = reportResponseRow.SortingCommentCalculation,
                SortedBeforeEnteringPlan = sortedBeforeCalculation,
                SortedTime = reportResponseRow.SortingTimeCalculation,
                AnimalSortingReason = reportResponseRow.SortingReasonCalculation,
                AnimalItemTextColor = sortedBeforeCalculation ? "#F04C39" : "#59595C",
                AnimalItemColor = ReportHelper.GetAnimalItemColor(reportResponseRow.SortedCalculation),
                SelectedAnimalAction = ViewModel.OnSelectedAnimalCommand
            });
        }
		
		public abstract Task<List<SortingReportPenModel>> GetSortingReportPens(SortingReportResponseModel reportResponse);
	}
}
