/*
 * Abstract base that holds the report category shared by the favorite-add and favorite-remove KPI
 * models.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Reports.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.KPI
{
    public abstract class FavoriteKpiBase
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ReportCategory Category { get; set; }
    }
}
