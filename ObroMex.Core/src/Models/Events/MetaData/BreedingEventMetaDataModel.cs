/*
 * Breeding event metadata holding the SireModel entries as Sires.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class BreedingEventMetaDataModel : BaseMetadataModel
    {
        public List<SireModel> Sires { get; set; }
    }
}
