/*
 * Key-value pair whose key is parsed through ReportHelper.GetLocalizationName the first time
 * ParsedKey is read, then cached. ParsedKey is left out of JSON, and changing Key after it is
 * cached does not refresh it.
 */
using Newtonsoft.Json;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.Models.Infra
{
    public class LocalizedKeyValueModel
    {
        public object Key { get; set; }
        public string Value { get; set; }
        private DynamicLocalizationModel _parsedKey;

        [JsonIgnore]
        public DynamicLocalizationModel ParsedKey
        {
            get
            {
                // A null result is not cached, so parsing runs again on the next read.
                if (_parsedKey == null && Key != null)
                {
                    _parsedKey = ReportHelper.GetLocalizationName(Key?.ToString());
                }
                return _parsedKey;
            }
        }
    }
}
