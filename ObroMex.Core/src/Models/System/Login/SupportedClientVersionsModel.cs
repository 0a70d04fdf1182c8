/*
 * Minimum mobile app versions per platform, read as strings from the JSON keys "minIOS" and
 * "minAndroid".
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.System.Login
{
    public class SupportedClientVersionsModel
    {
        [JsonProperty(PropertyName = "minIOS")]
        public string MinMobileIOSVersion { get; set; }

        [JsonProperty(PropertyName = "minAndroid")]
        public string MinMobileAndroidVersion { get; set; }
    }
}
