/*
 * Describes one scheduled task within a shift. It mixes server fields such as Id, Type,
 * ScheduleType and Meta with display fields such as name, icon and tint. The properties raise no
 * change notifications.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;

namespace ObroMex.Core.Models.SortingGate
{
    public class SchedulerTaskModel : MvxNotifyPropertyChanged
    {
        #region Properties
        public int Id { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public SchedulerTaskType Type { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ScheduleTypeModel ScheduleType { get; set; }
        public SchedulerTaskMetadataModel Meta { get; set; }
        public string TaskName { get; set; }
        public string IconName { get; set; }
        public string TintColor { get; set; }
        public int ShiftId { get; set; }
        /// <summary>
        /// ShiftDate and CurrentDate have no custom converter, so they use Newtonsoft's default
        /// date handling, unlike the converted dates in the other scheduler models.
        /// </summary>
        public DateTime ShiftDate { get; set; }
        public string ShiftTitle { get; set; }
        public DateTime CurrentDate { get; set; }
        public bool IsPastShift { get; set; }
        #endregion
    }
}
