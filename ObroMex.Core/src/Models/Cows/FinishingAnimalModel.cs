/*
 * Extends AnimalModel with finishing-stage data: nullable herd entry, weighing, background start
 * and finishing start dates, each converted by EpochDateTimeConverter, plus a weight value stored
 * as a whole-number long.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Group;
using Newtonsoft.Json;
using System;
using ObroMex.Core.Models.Events.MetaData;

namespace ObroMex.Core.Models.Cows
{
    public class FinishingAnimalModel: AnimalModel
    {
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? HerdEntryDateTime { get; set; }
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? WeightDate { get; set; }
        public long WeightValue { get; set; }
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? StartBackgroundDate { get; set; }
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? StartFinishingDate { get; set; }
    }
}
