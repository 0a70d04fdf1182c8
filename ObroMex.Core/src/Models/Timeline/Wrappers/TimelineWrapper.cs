/*
 * Turns a breeding or finishing timeline result into dated markers placed on a circular arc. The
 * constructor picks the path by the result's type. Each path sets StartDate, adds its events and
 * calls IsValidLifeCycle, which appends today's marker, sorts by date and sets MaxDate and
 * TotalDays, before angles are assigned. Two spacing passes then keep neighbours at least
 * _minOffsetAngle apart, and BuildLabels writes the day gap between neighbours. Every step
 * rewrites the shared Events list in place, so this order must be kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Reports.Client;
using ObroMex.Core.Models.Timeline.Wrappers.Events;

namespace ObroMex.Core.Models.Timeline.Wrappers
{
    public sealed class TimelineWrapper
    {
        /// <summary>
        /// Degrees added to every arc angle to get the drawn angle; see GetReleativePosition.
        /// </summary>
        public readonly float StartAngle = 290;
        /// <summary>
        /// Arc length in degrees: date-based positions scale to it, and the forward spacing pass
        /// never pushes past it.
        /// </summary>
        public readonly float MaxValue = 330;

        /// <summary>
        /// Resolved when the wrapper is constructed, before the constructor body runs.
        /// </summary>
        private readonly ILocalizationService _localizationService = AppServices.GetIocDependcy<ILocalizationService>();
        private readonly float _circleAangle = 360;
        /// <summary>
        /// Smallest gap, in degrees, the spacing passes keep between neighbouring markers.
        /// </summary>
        private readonly float _minOffsetAngle = 30;

        public TimelineWrapper(ITimelineResult timelineRes)
        {
            IsFinishing = timelineRes is TimelineFinishResult;
            // DateTime.Now keeps the time of day while other events are truncated to midnight, so
            // after the stable sort today follows any same-day event.
            TodayEvent  = new TimelineTodayEvent {EventDate = DateTime.Now};
            BuildTimelineEvents(timelineRes);
        }

        public BadgeWrapper         AnimalBadge     { get; set; }
        public bool                 IsHeifer        { get; set; }
        public bool                 IsFinishing     { get; set; }
        public int                  Dim             { get; set; }
        public LactationStatuses    LactationStatus { get; set; }
        public DateTime?            StartDate       { get; private set; }

        public TimelineTodayEvent           TodayEvent  { get; set; }
        public List<BaseTimelineEvent>      Events      { get; set; }
        public DateTime                     MaxDate     { get; set; }
        public int                          TotalDays   { get; set; }

        /// <summary>
        /// Heifer takes precedence over finishing: a finishing animal with a birth date gets the
        /// age label, one with only a herd entry gets the entry label, and any other animal gets
        /// the EventList_Dim text. For example, Dim 45 renders as "label : 45".
        /// </summary>
        public string DimTranslation
        {
            get
            {
                var dimTranslation = IsHeifer ? _localizationService.TextSource["EventList_Age"] :
                    !IsFinishing ? _localizationService.TextSource["EventList_Dim"] :
                    _localizationService.TextSource["EventList_Entry"];

                return $"{dimTranslation} : {Dim}";
            }
        }

        public string LactationTranslation
        {
            get => LactationStatus != LactationStatuses.None ? _localizationService.TextSource[$"Enum_LactationStatuses_{LactationStatus}"] : "";
        }

        private void BuildTimelineEvents(ITimelineResult data)
        {
            // Reset here. An unmatched result type leaves it empty, so the later passes do
            // nothing.
            Events = new List<BaseTimelineEvent>();
            if (data is TimelineBreedingResult breedingTimelineData)
            {
                // A missing start date becomes DateTime.MinValue. StartDate and IsHeifer must both
                // be set before the builder, which reads them.
                StartDate = breedingTimelineData.StartDate.GetValueOrDefault().Date;
                IsHeifer = breedingTimelineData.LactationNumber == 0;

                BuildTimelineEventsBreeding(breedingTimelineData);
                LactationStatus = breedingTimelineData.LactationStatus;
                Dim = breedingTimelineData.Dim;
                AnimalBadge = ReportHelper.GetBadge(breedingTimelineData.AnimalBadge);
            }
            else if (data is TimelineFinishResult finishTimelineData)
            {
                // Birth date wins over herd entry, matching the event that
                // BuildTimelineEventFinish adds.
                StartDate = (finishTimelineData.BirthDate.HasValue ? finishTimelineData.BirthDate.GetValueOrDefault().Date : finishTimelineData.HerdEntryDate.GetValueOrDefault().Date);

                // On this path IsHeifer only means a birth date is known, which switches
                // DimTranslation to the age label.
                IsHeifer = finishTimelineData.BirthDate.HasValue;

                BuildTimelineEventFinish(finishTimelineData);
                LactationStatus = finishTimelineData.LifeCycleStatus;
                // Read after the builder, since TotalDays is set inside it.
                Dim = TotalDays;

                if (LactationStatus == LactationStatuses.BullCalf || LactationStatus == LactationStatuses.BullCalfFinishing || LactationStatus == LactationStatuses.Steer)
                    AnimalBadge = ReportHelper.GetBadge(BadgeType.Male);
            }

            // The backward pass undoes the crowding that the forward pass's MaxValue cap leaves at
            // the end of the arc.
            EnsureOffsetFromStart();
            EnsureOffsetFromEnd();
            BuildLabels();
        }

        private void BuildTimelineEventFinish(TimelineFinishResult data)
        {
            if (data == null)
                return;

            if (data.BirthDate != null)
                Events.Add(new TimelineBirthEvent {EventDate = data.BirthDate.Value.Date, ImagePath = "birth"});
            else if (data.HerdEntryDate != null)
                Events.Add(new TimelineHerdEntryEvent {EventDate = data.HerdEntryDate.Value.Date, ImagePath = "farm"});

            if (data.CastrationDate != null)
                Events.Add(new TimelineCastrationEvent {EventDate = data.CastrationDate.Value.Date, ImagePath = "castration"});

            if (data.StartBackgroundDate != null)
                Events.Add(new TimelineStartBackgroundEvent {EventDate = data.StartBackgroundDate.Value.Date, ImagePath = "start_background"});

            if (data.StartFinishingDate != null)
                Events.Add(new TimelineStartFinishingEvent {EventDate = data.StartFinishingDate.Value.Date, ImagePath = "start_finishing"});

            if (IsValidLifeCycle(null, data.AgeOrEntryInDays))
                BuildCircles();
        }

        private void BuildTimelineEventsBreeding(TimelineBreedingResult data)
        {
            // An unknown status skips everything, including today's marker, and leaves Events
            // empty.
            if (data == null || data.IsUnknownStatus)
                return;

            if (!IsHeifer)
            {
                Events.Add(new TimelineStartDateEvent
                {
                    Number    = data.LactationNumber,
                    EventDate = StartDate.Value,
                    ImagePath = "calving"
                });
            }
            else
            {
                Events.Add(new TimelineBirthEvent
                {
                    EventDate = StartDate.Value,
                    ImagePath = "birth"
                });
            }

            if (data.BreedingDate != null)
            {
                var breeding = new TimelineBreedingEvent
                {
                    EventDate = data.BreedingDate.Value.Date,
                    Number    = data.BreedingNumber,
                };

                // A check result other than empty, "+" or "-" leaves ImagePath null.
                if (string.IsNullOrEmpty(data.PregnancyCheckResult))
                    breeding.ImagePath = "breeding";
                else if (data.PregnancyCheckResult == "+")
                    breeding.ImagePath = "effective_breeding";
                else if (data.PregnancyCheckResult == "-")
                    breeding.ImagePath = "abortion_same_lactation";

                Events.Add(breeding);
            }

            if (data.DryOffDate != null)
                Events.Add(new TimelineDryOffEvent { EventDate = data.DryOffDate.Value.Date, ImagePath = "dry_off" });

            // Starts at the end of the arc; BuildCircles then places it by its date, like every
            // other event.
            if (data.ExpectedCalvingDate != null)
                Events.Add(new TimelineExpectedCalvingEvent { EventDate = data.ExpectedCalvingDate.Value.Date, AbsolutePositionAngle = MaxValue });

            if (IsValidLifeCycle(data.ExpectedCalvingDate, null))
                BuildCircles(data.IsExpectedDryOffPassed);
        }

        /// <summary>
        /// Adds TodayEvent and sorts by date. MaxDate becomes the later of the last event and
        /// endDateOption, where null counts as DateTime.MinValue. TotalDays is ageInDays when
        /// given, otherwise the whole days from the first event to MaxDate. For example, a start
        /// 280 days before the latest date gives 280.
        /// </summary>
        private bool IsValidLifeCycle(DateTime? endDateOption, int? ageInDays = null)
        {
            Events.Add(TodayEvent);

            Events = Events.OrderBy(e => e.EventDate).ToList();

            var firstEvent = Events.FirstOrDefault();
            var lastEvent  = Events.LastOrDefault();
            var isValid    = (firstEvent != null && lastEvent != null);
            
            if (isValid)
            {
                MaxDate   = (lastEvent.EventDate        >= endDateOption.GetValueOrDefault()    ? lastEvent.EventDate : endDateOption.GetValueOrDefault());
                TotalDays = ageInDays != null           ? ageInDays.GetValueOrDefault()         : GetDaysBetweenDates(MaxDate, firstEvent.EventDate);
            }

            return isValid;
        }

        /// <summary>
        /// Finishing layout: angles ignore dates and step 60 degrees per index (300/5 in integer
        /// math), so five markers sit at 0, 60, 120, 180 and 240. Day counts are measured from
        /// StartDate.
        /// </summary>
        private void BuildCircles()
        {
            for (int i = 0; i < Events.Count; i++)
            {
                Events[i].DaysFromFirstEvent    = GetDaysBetweenDates(Events[i].EventDate, StartDate.Value);
                if (i > 0)
                    Events[i].DaysFromPreviusEvent = Events[i].DaysFromFirstEvent - Events[i - 1].DaysFromFirstEvent;

                Events[i].Passed = Events[i].EventDate.Date <= TodayEvent.EventDate.Date;

                var baseAngleAbsolute = 300;
                var steps             = 5;

                Events[i].AbsolutePositionAngle = (baseAngleAbsolute/steps) * i;
            }
        }

        /// <summary>
        /// Breeding layout: each angle is the event's share of TotalDays scaled to MaxValue. For
        /// example, TotalDays 280 and a breeding 70 days after StartDate gives 25 percent, or 82.5
        /// degrees.
        /// </summary>
        private void BuildCircles(bool isExpectedDryOffPassed)
        {
            for (int i = 0; i < Events.Count; i++)
            {
                Events[i].DaysFromFirstEvent = GetDaysBetweenDates(Events[i].EventDate, StartDate.Value);
                Events[i].Passed = Events[i].EventDate.Date <= TodayEvent.EventDate.Date;

                // Overrides the date check: the dry-off marker shows as not passed whenever the
                // flag is set.
                if (Events[i] is TimelineDryOffEvent && isExpectedDryOffPassed)
                    Events[i].Passed = false;

                float percentageAbsolute;

                // With TotalDays 0, today sits at the arc's end and each day after the start
                // counts as a full 100 percent, so same-day events sit at 0.
                if (TotalDays == 0)
                    percentageAbsolute = Events[i] is TimelineTodayEvent ? 100 : (Events[i].DaysFromFirstEvent / 1f) * 100;
                else
                    percentageAbsolute = (Events[i].DaysFromFirstEvent / TotalDays) * 100;

                Events[i].AbsolutePositionAngle = (MaxValue * percentageAbsolute) / 100;

                if (i > 0)
                    Events[i].DaysFromPreviusEvent = Events[i].DaysFromFirstEvent - Events[i - 1].DaysFromFirstEvent;
            }
        }

        /// <summary>
        /// Walks forward, pushing each next marker to at least 30 degrees past the current one,
        /// capped at MaxValue, then stores the current marker's drawn angle. For example, angles 0,
        /// 10, 25 become 0, 30, 60.
        /// </summary>
        private void EnsureOffsetFromStart()
        {
            for (int i = 0; i < Events.Count; i++)
            {
                var candidate     = Events[i];
                var criteria      = i < Events.Count - 1 ? Events[i + 1] : null;

                if (criteria != null && (criteria.AbsolutePositionAngle - candidate.AbsolutePositionAngle) < _minOffsetAngle)
                    criteria.AbsolutePositionAngle = Math.Min(MaxValue, candidate.AbsolutePositionAngle + _minOffsetAngle);

                candidate.ReleativePositionAngle = GetReleativePosition(candidate.AbsolutePositionAngle);
            }
        }

        /// <summary>
        /// Walks backward from the last marker, pulling each earlier neighbour down to at least 30
        /// degrees below it, floored at 0. For example, ending angles 300, 330, 330 become 270,
        /// 300, 330.
        /// </summary>
        private void EnsureOffsetFromEnd()
        {
            for (int i = Events.Count - 1; i > 0; i--)
            {
                var candidate = Events[i];
                var criteria  = i > 0 ? Events[i - 1] : null;

                if (criteria != null && (candidate.AbsolutePositionAngle - criteria.AbsolutePositionAngle) < _minOffsetAngle)
                    criteria.AbsolutePositionAngle = Math.Max(0, candidate.AbsolutePositionAngle - _minOffsetAngle);

                candidate.ReleativePositionAngle = GetReleativePosition(candidate.AbsolutePositionAngle);
            }
        }

        /// <summary>
        /// From the second marker on, each label sits halfway between a marker and the one before
        /// it and shows the day gap plus the Days_Short text. After an expected calving, the
        /// current marker gets no label. Instead, the calving's label, created one step earlier, is
        /// moved to the midpoint between the current marker and the one two back, and its text
        /// shows both gaps summed, for example 200 and 5 as "205".
        /// </summary>
        private void BuildLabels()
        {
            if (Events.IsNullOrEmpty())
                return;

            for (int i = 1; i < Events.Count; i++)
            {
                var prev = (i > 0 ? Events[i - 1] : null);

                if (prev is TimelineExpectedCalvingEvent)
                {
                    var index = Math.Max(i - 2, 0);
                    var stepPrev = Events[index];
                    prev.EventLabel.Position = GetReleativePosition((Events[i].AbsolutePositionAngle + stepPrev.AbsolutePositionAngle) / 2);
                    prev.EventLabel.Text = $"{prev.DaysFromPreviusEvent + Events[i].DaysFromPreviusEvent} {TextSourceValueConverter.Instance.GetTranslation("Days_Short")}";
                }
                else
                {
                    Events[i].EventLabel = new TimelineLabel();
                    var absolutePositionAngle = prev?.AbsolutePositionAngle ?? 0;
                    Events[i].EventLabel.Position = GetReleativePosition((Events[i].AbsolutePositionAngle + absolutePositionAngle) / 2);
                    Events[i].EventLabel.Text = $"{Events[i].DaysFromPreviusEvent} {TextSourceValueConverter.Instance.GetTranslation("Days_Short")}";
                }
            }
        }

        /// <summary>
        /// Whole days between the date parts; negative when endDate is earlier.
        /// </summary>
        private int GetDaysBetweenDates(DateTime endDate, DateTime startDate) => (int) Math.Round((endDate.Date - startDate.Date).TotalDays);

        /// <summary>
        /// Adds StartAngle and subtracts 360 at most once. For inputs from 0 to 330, the result is
        /// 290 to 360, or above 0 up to 260. For example, 100 gives 390, which becomes 30.
        /// </summary>
        private float GetReleativePosition(float position)
        {
            var result = position + StartAngle;
            if (result > _circleAangle)
                result -= _circleAangle;

            return result;
        }
    }
}
