/*
 * Container for working-list report definitions; Reports starts empty rather than null.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.WorkingList
{
    public class WorkingListMetaDataModel
    {
        public List<WorkingListReportModel> Reports { get; set; } = new List<WorkingListReportModel>();
    }
}
