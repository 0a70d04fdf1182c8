/*
 * Maps the system information payload read from JSON: farm identity, versions, state, plan, link
 * and business-model flags, per-population plans, estimated duration and third-party sync data.
 * Most properties name their JSON key explicitly. The smaller classes below model the nested
 * objects that this payload refers to.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.System.BizModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Models.System.About
{
    public class AboutModel
    {
        #region Properties

        [JsonProperty(PropertyName = "farmId")]
        public string FarmId { get; set; }

        [JsonProperty(PropertyName = "farmName")]
        public string FarmName { get; set; }

        /// <summary>
        /// The JSON "version" key fills SeanseTimeVersion. The library versions further down are
        /// read separately.
        /// </summary>
        [JsonProperty(PropertyName = "version")]
        public string SeanseTimeVersion { get; set; }

        /// <summary>
        /// State and BizModel are nullable, so a missing value stays null. AplicationPlan is not
        /// nullable, so a missing plan leaves the enum's default value.
        /// </summary>
        [JsonProperty(PropertyName = "state")]
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public SystemState? State { get; set; }

        [JsonProperty(PropertyName = "plan")]
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ApplicationPlan AplicationPlan { get; set; }

        [JsonProperty(PropertyName = "linked")]
        public bool IsLinkedOn { get; set; }

        [JsonProperty(PropertyName = "bizModel")]
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public BizModelState? BizModel { get; set; }

        /// <summary>
        /// Newtonsoft parses each JSON property name into a Population key, and each value becomes
        /// an ApplicationPlan.
        /// </summary>
        [JsonProperty(PropertyName = "populationPlan")]
        public Dictionary<Population, ApplicationPlan> PopulationPlans { get; set; }

        [JsonProperty(PropertyName = "orderedPopulationPlan")]
        public PopulationPlanModel OrderedPopulationPlan { get; set; }

        [JsonProperty(PropertyName = "duration")]
        public EstimatedDurationModel Duration { get; set; }

        [JsonProperty(PropertyName = "thirdParty")]
        public ThirdPartyTypeModel ThirdParty { get; set; }

        /// <summary>
        /// Null when the JSON omits it; otherwise a whole number of days.
        /// </summary>
        [JsonProperty(PropertyName = "daysForSuspension")]
        public long? DaysForSuspension { get; set; }

        #region Version
        /// <summary>
        /// These have no JsonProperty, so Newtonsoft matches them by property name, comparing
        /// case-insensitively.
        /// </summary>
        public string HealthIndexBCMVersion { get; set; }
        public string GroupMonitorVersion { get; set; }
        public string RoutineCSVersion { get; set; }
        public string AlgoAnalysisVersion { get; set; }
        public string AnimalStatesLibraryVersion { get; set; }
        #endregion

        #endregion
    }

    public class ApplicationPlanModel
    {
        #region Properties
        public string Plan { get; set; }
        #endregion
    }

    public class EstimatedDurationModel
    {
        #region Properties

        [JsonProperty(PropertyName = "years")]
        public int? Years { get; set; }

        [JsonProperty(PropertyName = "months")]
        public int? Months { get; set; }

        /// <summary>
        /// Not nullable, so a missing value leaves DateTime's default. A present value goes through
        /// EpochDateTimeConverter.
        /// </summary>
        [JsonProperty(PropertyName = "updatedDate")]
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Never read from or written to JSON, so it stays null unless code sets it.
        /// </summary>
        [JsonIgnore]
        public string DisplayTitle { get; set; }

        #endregion
    }

    /// <summary>
    /// Pairs one Population with one ApplicationPlan, with both values going through
    /// StringEnumNotExistConverter. PopulationPlanModel holds a list of such pairs.
    /// </summary>
    public class PlanModel
    {
        #region Properties
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public Population Plan { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ApplicationPlan Value { get; set; } 
        #endregion
    }

    public class PopulationPlanModel
    {
        #region Properties
        public List<PlanModel> Plans { get; set; } 
        #endregion
    }

    public class ThirdPartyTypeModel
    {
        #region Properties

        private string _name;
        [JsonProperty(PropertyName = "name")]
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// Not nullable, so a missing value leaves DateTime's default. A present value goes through
        /// EpochDateTimeConverter.
        /// </summary>
        [JsonProperty(PropertyName = "lastSyncDate")]
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime LastSyncDate { get; set; }

        #endregion
    }
}
