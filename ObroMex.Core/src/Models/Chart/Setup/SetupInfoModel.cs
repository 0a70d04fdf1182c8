/*
 * Setup flags for one chart series or event.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Chart.Setup
{
    public class SetupInfoModel
    {
        public bool IsRemovable { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Derived and never serialized: true only when the entry is both selected and in the
        /// legend.
        /// </summary>
        [JsonIgnore]
        public bool ShowInLegend { get { return IsSelected && IsInLegend; } }
        public bool IsInLegend { get; set; }
        public bool IsVisible { get; set; }
    }
}
