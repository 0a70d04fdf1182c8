/*
 * Reports a data sharing sign-in status: a success flag, a provisioning link, and error and
 * polling status enums read through StringEnumNotExistConverter.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Enums.Error;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.DataSharing
{
    public class DataSharingSignInStatusResponse
    {
        public string ProvisioningLink { get; set; }

        public bool Succeeded { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ErrorTypes Error { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public DataSharingSignInStatus PollingStatus { get; set; }
    }
}
