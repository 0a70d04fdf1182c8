/*
 * Builds sorting report pen models asynchronously from a report response, and holds a settable
 * sorting report view model.
 */
using ObroMex.Core.Models.Outbox;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.SortingGate;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObroMex.Core.ViewModels.SortingGate.SortingReport
{
    public interface ISortingReportFactory
    {
        Task<List<SortingReportPenModel>> GetSortingReportPens(SortingReportResponseModel reportResponse);

        SortingReportViewModel ViewModel { get; set; }
    }
}
