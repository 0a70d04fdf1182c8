/*
 * Pregnancy check metadata: earlier inseminations as BreedingEventModel items, plus flags for
 * whether negative, positive or uncertain results are allowed.
 */
using ObroMex.Core.Models.Events.Lactation;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class PregnancyCheckEventMetadataModel : BaseMetadataModel
    {
        public List<BreedingEventModel> Inseminations { get; set; }
        public bool AllowedNegative { get; set; }
        public bool AllowedPositive { get; set; }
        public bool AllowedUncertain { get; set; }
    }
}
