/*
 * Holds the login response: farm identity and mode, the signed-in user, server status, component
 * version strings, third-party and business-mode settings, trial info, supported client versions,
 * group branches, time zone and feature switches. Enum values pass through
 * StringEnumNotExistConverter, and nested objects use the other Login models.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.System.About;
using ObroMex.Core.Models.System.BizModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObroMex.Core.Models.System.Login
{
    public class LoginModel
    {
        /// <summary>
        /// Backing field for ThirdPartyName; null until the setter runs.
        /// </summary>
        private string _thirdPartyName;
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public FarmMode FarmMode { get; set; }
        public LinkParametersModel ThirdPartyParameters { get; set; }
        public BizModeModel BizModeParameters { get; set; }
        public string FarmId { get; set; }
        public string FarmPackage { get; set; }
        public bool IsBugReportEnabled { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public SystemState? ServerStatus { get; set; }
        public string ServerStatusEndDate { get; set; }
        public int Version { get; set; }
        public string DisplayVersion { get; set; }
        public UserModel User { get; set; }
        public string FarmName { get; set; }
        public string HealthIndexBCMVersion { get; set; }
        public string GroupMonitorVersion { get; set; }
        public string RoutineCSVersion { get; set; }
        public string AlgoAnalysisVersion { get; set; }
        public string AnimalStatesLibraryVersion { get; set; }
        /// <summary>
        /// Typed as object, so Newtonsoft.Json keeps whatever shape arrives without mapping it to a
        /// model.
        /// </summary>
        public object Translation { get; set; }
        public PremiumTrialInfoModel PremiumTrialInfo { get; set; }

        [JsonProperty(PropertyName = "supportedVersions")]
        public SupportedClientVersionsModel SupportedVersions { get; set; }

        /// <summary>
        /// ItemConverterType applies the converter to each list item rather than to the list.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumNotExistConverter))]
        public List<Branch?> PossibleGroupBranches { get; set; }
        public bool IsSortingEnabled { get; set; }
        public TimeZone TimeZone { get; set; }
        public bool IsLedOperationEnabled { get; set; }
        public bool IsLedOperationSupported { get; set; }
        public string ContactUsUrl { get; set; }

        public string ThirdPartyName
        {
            get => _thirdPartyName;
            // Null or empty input is stored as "None", so after any assignment the getter never
            // returns null or empty.
            set => _thirdPartyName = string.IsNullOrEmpty(value) ? "None" : value;
        }
    }
}
