/*
 * Adds the name of the KPI to mark as favorite to the inherited report category.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.KPI
{
    public class FavoriteKpi: FavoriteKpiBase
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public KpiName NewFavorite { get; set; }

    }
}
