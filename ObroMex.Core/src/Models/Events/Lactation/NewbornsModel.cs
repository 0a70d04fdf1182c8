/*
 * Describes one newborn of a calving: sex, name, ORN, condition, destination group and group
 * choices, the dam's CowId and AnimalId, plus an Index and an IsDeleted flag.
 */
using System.Collections.Generic;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.MetaData;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Events.Lactation
{
    public class NewbornsModel
    {
        public int Id { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public Sex? Sex { get; set; }

        public string AnimalName { get; set; }

        public int DestinationGroup { get; set; }

        public string ORN { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public Condition Condition { get; set; }

        /// <summary>
        /// Nullable, so a newborn without its own animal id keeps null.
        /// </summary>
        public int? AnimalId { get; set; }

        public int DamCowId { get; set; }

        public string DamAnimalId { get; set; }

        public bool IsDeleted { get; set; }

        public int Index { get; set; }
        
        public List<GroupsMetaDataModel> Groups { get; set; }
    }
}
