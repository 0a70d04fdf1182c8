/*
 * Holds one cow's detail record: a string AnimalId and int CowId, branch, tags, group, dam, a sire
 * plus three sire choices, lactation data, and edit flags for the dam and the lactation section.
 * Enums go through StringEnumNotExistConverter and every date through EpochDateTimeConverter.
 */
using System;
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.MetaData;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details
{
    public class CowDetailsModel
    {
        public string AnimalId { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public Branch Branch { get; set; }

        public int CowId { get; set; }

        public DamModel Dam { get; set; }

        public bool DNB { get; set; }

        public string OrnNumber { get; set; }

        public GroupsMetaDataModel Group { get; set; }

        public bool IsDamEditable { get; set; }

        public TagModel RfIdTag { get; set; }

        public TagModel RenrevelTag { get; set; }

        /// <summary>
        /// Nullable here, so a record without a sex keeps null rather than the enum's first value.
        /// </summary>
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public Sex? Sex { get; set; }
        public SireModel Sire { get; set; }
        public SireModel SireChoice1 { get; set; }
        public SireModel SireChoice2 { get; set; }
        public SireModel SireChoice3 { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? BirthDate { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? EntryDate { get; set; }

        /// <summary>
        /// Not nullable, so a record without it reads as 0.
        /// </summary>
        public int LactationNumber { get; set; }

        public bool IsLactationSectionEditable { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? LastCalvingDate { get; set; }

    }
}
