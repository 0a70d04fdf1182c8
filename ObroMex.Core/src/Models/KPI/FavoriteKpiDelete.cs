/*
 * Names the KPI to remove from favorites, next to the report category inherited from
 * FavoriteKpiBase.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.KPI
{
    public class FavoriteKpiDelete : FavoriteKpiBase
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public KpiName FavoriteToRemove { get; set; }
    }
}
