/*
 * Summary row for one cow as read from JSON, covering its identifiers, lactation status and
 * number, group, and creation and culling dates.
 */
using Newtonsoft.Json;
using System;
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Models.Cows
{
    public class HeadCowModel
    {
        public int Id { get; set; }
        public string AnimalId { get; set; }
        public string RfidTagNumber { get; set; }
        public string RenrevelTagNumber { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public LactationStatuses? LactationStatus { get; set; }
        /// <summary>
        /// Read from and written to the JSON field named Lactation.
        /// </summary>
        [JsonProperty(PropertyName = "Lactation")]
        public int LactationNumber { get; set; }
        public int DimAge { get; set; }
        public int GroupId { get; set; }
        public int GroupNumber { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// Both dates go through EpochDateTimeConverter. CullingDate is nullable, so an absent
        /// value stays null.
        /// </summary>
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime CreationDate { get; set; }
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? CullingDate { get; set; }
        /// <summary>
        /// Serialized under the lower-case name isRemovable.
        /// </summary>
        [JsonProperty(PropertyName = "isRemovable")]
        public bool IsRemovable { get; set; }
    }
}
