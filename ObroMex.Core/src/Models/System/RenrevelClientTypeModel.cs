/*
 * Identifies this app to the server as a client, with name, type and version serialized under
 * lowercase keys. Instance builds one object on first read and reuses it afterward, so the version
 * is captured only once.
 */
using ObroMex.Core.IProviders;
using MvvmCross;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.System
{
    public class RenrevelClientTypeModel
    {
        private const string ClientName = "optional";
        private const string ClientType = "mobile";

        private static RenrevelClientTypeModel _instance;

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        public static RenrevelClientTypeModel Instance => _instance ?? (_instance = GetInstance());

        /// <summary>
        /// Resolves IDeviceInfoProvider through MvvmCross, so that provider must be registered
        /// before Instance is first read.
        /// </summary>
        private static RenrevelClientTypeModel GetInstance()
        {
            return new RenrevelClientTypeModel
            {
                Name    = ClientName,
                Type    = ClientType,
                Version = Mvx.IoCProvider.Resolve<IDeviceInfoProvider>().GetAppVarsion()
            };
        }
    }
}
