/*
 * Uncertain pregnancy check: the result is always Uncertian, kept out of JSON and shown as the
 * default field, beside embryo age and an optional effective insemination.
 */
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Events.Lactation
{
    public class UncertainPregnancyCheckEventModel : LactationEventModel
    {
        [JsonIgnore]
        [DispalyEvent("EventList_PregnancyCheckResult", IsDefault = true)]
        public PregnancyCheckResult PregnancyCheckResult => PregnancyCheckResult.Uncertian;
        public int? EffectiveInsemination { get; set; }
        [DispalyEvent("EventList_EmbryoAge")]
        public int EmbryoAge { get; set; }
    }
}
