/*
 * Bundles the pens, gates, shifts and reports lists in one object. Each list is null until it is
 * assigned or deserialized.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingGateMetaDataModel
    {
        #region Properties
        public List<SortingPenModel> Pens { get; set; }
        public List<SortingGateModel> Gates { get; set; }
        public List<SortingShiftModel> Shifts { get; set; }
        public List<SortingReportModel> Reports { get; set; } 
        #endregion
    }
}
