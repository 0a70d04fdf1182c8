/*
 * Shapes a working list's results as its id, name and one row per animal.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.WorkingList.ApiModels
{
    public class WorkingListResultsApiModel
    {
        public int WorkingListId { get; set; }
        public string WorkingListName { get; set; }
        public List<WorkingListAnimalDataApiModel> Animals { get; set; }
    }

    public class WorkingListAnimalDataApiModel
    {
        public int AnimalId { get; set; }
        public string AnimalName { get; set; }
        public string GroupName { get; set; }
        public int DimOrAge { get; set; }
        /// <summary>
        /// Nullable number, while the RFID tag number below is a string.
        /// </summary>
        public int? RenrevelTagNumber { get; set; }
        public List<string> AppearInReports { get; set; }
        /// <summary>
        /// Per-animal beep count, matching the NumberOfBeeps field in WorkingListSettingApiModel.
        /// </summary>
        public int NumberOfBeeps { get; set; }

        /// <summary>
        /// The lactation status is read from a string through StringEnumNotExistConverter.
        /// </summary>
        [JsonConverter(typeof(ObroMex.Core.Converters.StringEnumNotExistConverter))]
        public ObroMex.Core.Models.Enums.LactationStatuses LactationStatus { get; set; }

        public string RfIdTagNumber { get; set; }
    }
}
