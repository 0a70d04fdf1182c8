/*
 * Plain data record for one animal on a working list, copied from its API model at construction.
 * Each report name is wrapped as a WandReportModel in its original order.
 */
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Models.Wand;
using ObroMex.Core.Models.WorkingList.ApiModels;
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Models.WorkingList
{
    public class WorkingListAnimalData
    {
        public int AnimalId { get; set; }
        public string AnimalName { get; set; }
        public string GroupName { get; set; }
        public int DimOrAge { get; set; }
        public int RenrevelTagNumber { get; set; }
        public List<WandReportModel> AppearInReports { get; set; }
        public int NumberOfBeeps { get; set; }
        public LactationStatuses Status { get; set; }
        public bool ManualData { get; set; }
        public bool Unassigned { get; set; }
        public string RfIdTagNumber { get; set; }

        /// <summary>
        /// Leaves every property at its default, including a null AppearInReports.
        /// </summary>
        public WorkingListAnimalData()
        {
        }

        /// <summary>
        /// Never sets ManualData or Unassigned, so both start false.
        /// </summary>
        public WorkingListAnimalData(WorkingListAnimalDataApiModel source)
        {
            AnimalId = source.AnimalId;
            AnimalName = source.AnimalName;
            GroupName = source.GroupName;
            DimOrAge = source.DimOrAge;
            // A missing RENREVEL tag becomes 0.
            RenrevelTagNumber = source.RenrevelTagNumber ?? 0;
            NumberOfBeeps = source.NumberOfBeeps;
            Status = source.LactationStatus;
            // source.AppearInReports must not be null; each name becomes one WandReportModel, and
            // the order is kept.
            AppearInReports = source.AppearInReports.Select(reportName => new WandReportModel(reportName)).ToList();
            RfIdTagNumber = source.RfIdTagNumber;
        }
    }
}
