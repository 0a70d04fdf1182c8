/*
 * Wraps a list of report models; the list is not initialized here.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Led
{
    public class ReportListModel
    {
        public List<ReportModel> Reports { get; set; }
    }
}
