/*
 * Gathers lookup data for animal info: dams, groups and sires as models, RfId and Renrevel tags as
 * plain strings, and DateResult entries for birth, calving and entry dates.
 */
using System.Collections.Generic;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Responses;

namespace ObroMex.Core.Models.Details
{
    public class AnimalInfoMetaDataModel
    {
        public List<DamModel> DamList { get; set; }
        public List<GroupsMetaDataModel> Groups { get; set; }
        public List<string> RfIdTags { get; set; }
        public List<string> RenrevelTags { get; set; }
        public List<SireModel> SireList { get; set; }
        public DateResult BirthDates { get; set; }
        public DateResult CalvingDates { get; set; }
        public DateResult EntryDates { get; set; }
    }
}
