/*
 * Converts one API animal record into an LED report item. The reasons are mapped into their own
 * models and the LED status becomes a boolean.
 */
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.LedLightning.API;

namespace ObroMex.Core.Models.LedLightning
{
    public class LedReportItem
    {
        public int AnimalId { get; set; }
        public string AnimalName { get; set; }
        public string GroupName { get; set; }
        public List<LedReportReason> ReportReasons { get; set; }
        public List<LedNonReportReason> NonReportReasons { get; set; }
        public bool IsLedOn { get; set; }
        public int DimAge { get; set; }
        public LactationStatuses LactationStatus { get; set; }
        
        /// <summary>
        /// Lets an item be built without an API model.
        /// </summary>
        public LedReportItem()
        {
        }
        
        /// <summary>
        /// A null AnimalId becomes 0. A null reason list stays null rather than empty because of
        /// the ?. operator. IsLedOn is true only for LedStatus.On.
        /// </summary>
        public LedReportItem(LedReportAnimalApiModel apiModel) : this()
        {
            AnimalId = apiModel.AnimalId.GetValueOrDefault();
            AnimalName = apiModel.AnimalNumber;
            GroupName = apiModel.GroupName;
            ReportReasons = apiModel.ReportReasons?.Select(reasonApiModel => new LedReportReason(reasonApiModel)).ToList();
            NonReportReasons = apiModel.NonReportReasons?.Select(reasonApiModel => new LedNonReportReason(reasonApiModel)).ToList();
            GroupName = apiModel.GroupName;
            IsLedOn = apiModel.LedStatus == LedStatus.On;
            DimAge = apiModel.DimAge;
            LactationStatus = apiModel.LifeCycleStatus;
        }
    }
}
