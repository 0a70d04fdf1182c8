/*
 * Links a row number to an optional navigation value, which stays null when absent.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Reports
{
    public class ReportRowNavigationModel
    {
        public int RowNumber { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public Navigation? Navigation { get; set; }
    }
}
