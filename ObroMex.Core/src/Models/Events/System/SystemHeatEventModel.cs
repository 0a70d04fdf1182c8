/*
 * System heat event displaying HeatIndexPeak, a double, as the IsDefault entry.
 */
using ObroMex.Core.Infra.Attributes;

namespace ObroMex.Core.Models.Events.System
{
    public class SystemHeatEventModel : SystemEventModel
    {
        [DispalyEvent("EventList_HeatIndexPeak", IsDefault = true)]
        public double HeatIndexPeak { get; set; }
    }
}
