/*
 * Groups value ranges with gradient stops, a graph type and an optional current value; the scale
 * runs from the first range's start to the last range's end.
 */
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.Models.Wrappers
{
    public class BreedingWindowWrapper
    {
        public BreedingWindowWrapper(params RangeInfoWrapper[] rangeInfos)
        {
            Ranges = new List<RangeInfoWrapper>(rangeInfos);
        }

        public List<RangeInfoWrapper> Ranges { get; set; }
        public List<(double,string)> GradientColor { get; set; } = new List<(double, string)>();
        public KpiGraphType GraphType { get; set; }
        public float? CurrentValue { get; set; }
        /// <summary>
        /// Example: ranges 0–21 then 21–45 give MinValue 0 and MaxValue 45; a null or empty list
        /// gives 0 for both.
        /// </summary>
        public double MinValue => Ranges?.FirstOrDefault()?.StartValue ?? 0;
        public double MaxValue => Ranges?.LastOrDefault()?.EndValue ?? 0;

    }
}
