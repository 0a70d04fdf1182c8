/*
 * Describes an animal by its name, light group, RFID and Renrevel tags, ORN and optional birth
 * date; the birth date passes through EpochDateTimeConverter during Newtonsoft serialization.
 */
using System;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Group;

namespace ObroMex.Core.Models.Cows
{
    public class AnimalModel
    {
        public string AnimalName { get; set; }
        public LightGroupModel Group { get; set; }
        public TagModel RfidTag { get; set; }
        public TagModel RenrevelTag { get; set; }
        public string ORN { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? BirthDate { get; set; }
    }
}
