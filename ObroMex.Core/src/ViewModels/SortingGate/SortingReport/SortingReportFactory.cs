/*
 * Abstract report base that mirrors BaseSortingReport: it has the same pen list, ViewModel
 * property and CreateSortingReport switch. It adds a helper that maps an animal's sorted status to
 * a tile background color. The report classes shown here derive from BaseSortingReport, so this
 * factory builds those same types.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.ViewModels.SortingGate.SortingReport
{
    public abstract class SortingReportFactory : ISortingReportFactory
    {
        protected List<SortingReportPenModel> _sortingReportPens { get; set; }
        public SortingReportViewModel ViewModel { get; set; }

        protected SortingReportFactory()
        {
            _sortingReportPens = new List<SortingReportPenModel>();
        }
        
        /// <summary>
        /// Maps the three view options to their report classes and returns null for any other
        /// value.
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
        /// Sorted, NotSorted and Uncertain each map to a fixed hex color. Any other status gives an
        /// empty string.
        /// </summary>
        protected string GetAnimalItemColor(AnimalSortedStatus animalSortedStatus)
        {
            switch (animalSortedStatus)
            {
                case AnimalSortedStatus.Sorted:
                    return "#D0E8E6";
                case AnimalSortedStatus.NotSorted:
                    return "#EBEAEB";
                case AnimalSortedStatus.Uncertain:
                    return "#f2d3a8";
                default:
                    return string.Empty;
            }
        }
        
        public abstract Task<List<SortingReportPenModel>> GetSortingReportPens(SortingReportResponseModel reportResponse);
    }
}
