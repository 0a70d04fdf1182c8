/*
 * A JSON-bound data holder implementing ITimelineResult that carries a status, five optional dates
 * and an optional day count, with the enum and every date passing through the converter named in
 * its attribute.
 */
using System;
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Timeline
{
    public class TimelineFinishResult : ITimelineResult
    {
        /// <summary>
        /// This status is typed with the same LactationStatuses enum and the same converter as
        /// TimelineBreedingResult.LactationStatus.
        /// </summary>
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public LactationStatuses LifeCycleStatus { get; set; }
        
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? BirthDate { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? HerdEntryDate { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? CastrationDate { get; set; }


        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? StartBackgroundDate { get; set; }
        
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? StartFinishingDate { get; set; }
        /// <summary>
        /// This count is nullable, unlike Dim in TimelineBreedingResult, so it can be absent.
        /// </summary>
        public int? AgeOrEntryInDays { get; set; }
    }
}
