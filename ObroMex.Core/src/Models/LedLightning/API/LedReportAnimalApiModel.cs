/*
 * Describes one animal as it is read into LedReportItem: a nullable id, its number, lists of
 * report and non-report reasons, the LED status, the group name, DimAge and the lactation
 * lifecycle status. LedStatus is fully qualified because only ObroMex.Core.Models.Enums is
 * imported here.
 */
using System.Collections.Generic;

using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.LedLightning.API
{
    public class LedReportAnimalApiModel
    {
        public int? AnimalId { get; set; }
        public string AnimalNumber { get; set; }
        public List<LedReportReasonApiModel> ReportReasons { get; set; }
        public List<LedNonReportReasonApiModel> NonReportReasons { get; set; }
        
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ObroMex.Core.Enums.LedStatus LedStatus { get; set; }
        public string GroupName { get; set; }
        public int DimAge { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public LactationStatuses LifeCycleStatus { get; set; }
    }
}
