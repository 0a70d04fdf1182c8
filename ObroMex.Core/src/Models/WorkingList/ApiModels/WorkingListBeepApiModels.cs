/*
 * Defines the LED working-list API shapes: a base with type, permission flags, timing and blink
 * rate, plus by-animals and by-report subclasses whose constructors set Type to match. Custom JSON
 * converters handle the enum fields, the two time fields and the start date.
 */
using System;
using System.Collections.Generic;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Group;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.WorkingList.ApiModels
{
    #region LedWorkingList Model

    public class LedWorkingListApiModel
    {
        public int? Id { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public LedTaskType Type { get; set; }

        public bool IsDeletable { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsEditable { get; set; }
        public bool IsSuspendable { get; set; }

        /// <summary>
        /// Read and written through SecondsToTimeSpanConverter instead of the default TimeSpan JSON
        /// format, as is StartTime.
        /// </summary>
        [JsonConverter(typeof(SecondsToTimeSpanConverter))]
        public TimeSpan EndTime { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public BlinkType BlinkRate { get; set; }

        [JsonConverter(typeof(SecondsToTimeSpanConverter))]
        public TimeSpan StartTime { get; set; }

        public int Duration { get; set; }
    }

    #endregion

    #region LedWorkingList By Animal

    public class LedWorkingListApiByAnimalsModel : LedWorkingListApiModel
    {
        /// <summary>
        /// Animals and AnimalIds are separate lists; nothing here keeps them in step.
        /// </summary>
        public List<LightAnimalModel> Animals { get; set; }
        public List<int> AnimalIds { get; set; }
        public string Name { get; set; }
        public int? RepeatDays { get; set; }

        [JsonConverter(typeof(UTCDateTimeConverter))]
        public DateTime StartDate { get; set; }

        public LedWorkingListApiByAnimalsModel()
        {
            // Setting Type here gives a model built in code the same value that
            // ConvertToLedWorkingListApi switches on to pick this class.
            Type = LedTaskType.ByAnimals;
        }
    }

    #endregion

    #region LedWorkingList ByGroup

    public class LedWorkingListApiByGroupsModel : LedWorkingListApiModel
    {
        public List<int> WeekDays { get; set; }
        public List<LightGroupModel> Groups { get; set; }
        public List<int> GroupIds { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays distinct from false.
        /// </summary>
        public bool? IsQuickFilter { get; set; }
        public int ReportId { get; set; }

        public LedWorkingListApiByGroupsModel()
        {
            // ByReport maps to this groups model, matching the ByReport case in
            // ConvertToLedWorkingListApi.
            Type = LedTaskType.ByReport;
        }
    }

    #endregion
}
