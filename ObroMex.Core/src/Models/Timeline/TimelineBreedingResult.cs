/*
 * A plain JSON-bound data holder implementing ITimelineResult: counts, a pregnancy check text, a
 * lactation status and four optional dates, with each enum and date property read and written
 * through the converter named in its attribute.
 */
using System;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Timeline
{
    public class TimelineBreedingResult : ITimelineResult
    {
        public bool IsUnknownStatus { get; set; }
        
        /// <summary>
        /// The enum values go through StringEnumNotExistConverter instead of Newtonsoft's default
        /// enum handling.
        /// </summary>
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public BadgeType AnimalBadge { get; set; }
        
        
        /// <summary>
        /// WorkingListWandReader copies this value into WorkingListAnimalData.DimOrAge for
        /// BeefBreeding animals that are not on the working list.
        /// </summary>
        public int Dim { get; set; }

        public int LactationNumber { get; set; }
        public int BreedingNumber { get; set; }

        public string PregnancyCheckResult { get; set; }

        public bool IsExpectedDryOffPassed { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public LactationStatuses LactationStatus { get; set; }
        
        /// <summary>
        /// The dates are nullable, so each can stay null when no value is set.
        /// </summary>
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? StartDate { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? BreedingDate { get; set; }


        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? DryOffDate { get; set; }


        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? ExpectedCalvingDate { get; set; }

    }
}
