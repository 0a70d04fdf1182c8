/*
 * Describes a KPI graph as an optional type plus lists of sections and color points. Neither list
 * is initialized here, so both may be null.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObroMex.Core.Models.KPI
{
    public class KpiGraphObject
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public KpiGraphType? Type { get; set; }
        public List<KpiSectionObject> Sections { get; set; }
        public List<ColorPointObject> ColorPoints { get; set; }

    }
}
