/*
 * Describes a sorting task exchanged with the server: report, pen, animals, groups, schedule and
 * type, plus display fields. The two lists and Schedule start non-null, so a new task can be
 * filled without creating them first.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingTaskModel : MvxNotifyPropertyChanged
    {
        #region Properties

        public int TaskId { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public SortingReportType Report { get; set; }
        public bool Filter { get; set; }

        [JsonConverter(typeof(ServerLocalDateTimeConverter))]
        public DateTime? Date { get; set; }
        public string Comment { get; set; }
        public List<string> Animals { get; set; } = new List<string>();
        public List<int> Groups { get; set; } = new List<int>();
        public int PenId { get; set; }
        public bool QuickSort { get; set; }
        public ScheduleModel Schedule { get; set; } = new ScheduleModel();
        /// <summary>
        /// Nullable and written under the "type" key, so an unset type is null rather than the
        /// enum's first value.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public SchedulerTaskType? Type { get; set; }

        #region UseProperties

        /// <summary>
        /// Only IsPastShift is kept out of JSON. AnimalsAsString, TaskName, IconName, TintColor and
        /// Subtitle have no JsonIgnore, so they are serialized with the other properties.
        /// </summary>
        [JsonIgnore]
        public bool IsPastShift { get; set; }
        public string AnimalsAsString { get; set; }
        public string TaskName { get; set; }
        public string IconName { get; set; }
        public string TintColor { get; set; }
        public string Subtitle { get; set; }

        #endregion

        #endregion
    }
}
