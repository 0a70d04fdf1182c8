/*
 * Reads the "upgradeavailable" JSON flag into IsUpgradeAvailable; false when absent.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.System.Login
{
    public class ServerUpgradeVersionModel
    {
        [JsonProperty(PropertyName = "upgradeavailable")]
        public bool IsUpgradeAvailable { get; set; }
    }
}
