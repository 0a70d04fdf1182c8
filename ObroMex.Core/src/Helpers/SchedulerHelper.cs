/*
 * Builds the data behind a shift scheduler calendar: the first weekday to show, one appointment
 * per shift and day with its tasks, the display fields of each task, and whether a shift is past,
 * current or future. CreateCustomAppointment places a shift in a one-hour display slot chosen by
 * its index and works out the shift's real start and end. It then passes each task of the day
 * through CreateAppointmentTask, which fills in translated names, icons and colours. Shift state
 * compares those real times with GetServerNowTime, which is the current time shifted to the
 * login's time-zone offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.SortingGate;
using MvvmCross;

namespace ObroMex.Core.Helpers
{
    public static class SchedulerHelper
    {
        /// <summary>
        /// 1 – Sunday<br></br>
        /// 2 - Monday<br></br>
        /// 3 – Tuesday<br></br>
        /// 4 – Wednesday<br></br>
        /// 5 - Thursday<br></br>
        /// 6 – Friday<br></br>
        /// 7 – Saturday
        /// </summary>
        public static int GetCalendarFirstDayOfTheWeek(SchedulerModel schedulerModel)
        {
            // A model that IsNull reports as missing yields 0, which lies outside the 1–7 range
            // described above.
            if (schedulerModel.IsNull())
            {
                return 0;
            }

            // The first day of the first shift decides the week start. A model with no shifts, or
            // whose first shift has no days, falls back to 1 (Sunday).
            var firstFirstDay = schedulerModel.Shifts.FirstOrDefault()?.SchedulerDays.FirstOrDefault()
                ?.Date.DayOfWeek;
            if (firstFirstDay == null)
            {
                return 1;
            }

            // DayOfWeek counts from Sunday = 0, so adding one maps it onto the 1–7 scale above; a
            // first day on a Wednesday (3) gives 4.
            return (int)firstFirstDay + 1;
        }

        /// <summary>
        /// Makes the calendar cell for one shift on one day. StartTime and EndTime form a one-hour
        /// slot on that date whose hour is shiftIndex, so shiftIndex must be 0–22 or the DateTime
        /// constructor throws; index 2 gives 02:00–03:00.
        /// </summary>
        public static SortingSchedulerCustomAppointment CreateCustomAppointment(SortingShiftModel shift,
            int shiftIndex, SchedulerDayModel day)
        {
            var schedulerAppointment = new SortingSchedulerCustomAppointment
            {
                SortingTasks = new List<SchedulerTaskModel>(),
                ShiftId = shift.ShiftId, ShiftName = shift.Name, StartTime =
                    new DateTime(day.Date.Year, day.Date.Month, day.Date.Day, shiftIndex, 0, 0),
                EndTime = new DateTime(day.Date.Year, day.Date.Month, day.Date.Day, shiftIndex + 1, 0, 0),
                ShiftDate = day.Date
            };

            var item = schedulerAppointment;
            // The real shift times are the slot's date plus the shift's time-of-day values, kept
            // separate from the display slot. IsPastShift relies on them.
            item.ShiftStartDateTime = item.StartTime.Date.Add(shift.StartTime);
            item.ShiftEndDateTime = item.EndTime.Date.Add(shift.EndTime);
            // An end earlier than the start means the shift crosses midnight: a 22:00–06:00 shift
            // on the 5th ends at 06:00 on the 6th.
            if (item.ShiftEndDateTime < item.ShiftStartDateTime)
            {
                item.ShiftEndDateTime = item.ShiftEndDateTime.AddDays(1);
            }

            // CreateAppointmentTask updates each task in place. A type it does not handle gives
            // null, which is added to the list as it is.
            foreach (var schedulerTask in day.SortingTasks)
            {
                var result = CreateAppointmentTask(schedulerTask);
                item.SortingTasks.Add(result);
            }

            return schedulerAppointment;
        }

        /// <summary>
        /// Fills the display fields of the given task and returns that same instance, so the
        /// caller's object is changed as well. A null task or an unhandled type is logged and
        /// yields null.
        /// </summary>
        public static SchedulerTaskModel CreateAppointmentTask(SchedulerTaskModel task)
        {
            var textSourceConverter = TextSourceValueConverter.Instance;
            switch (task?.Type)
            {
                case SchedulerTaskType.Groups:
                    // Only the Groups and Animals names fall back to an empty string when no
                    // translation is found.
                    task.TaskName = textSourceConverter.GetTranslation("SortingTask_Groups") ?? "";
                    task.IconName = "group";
                    task.TintColor = "#178B82";
                    break;
                case SchedulerTaskType.Animals:
                    task.TaskName = textSourceConverter.GetTranslation("Animals") ?? "";
                    task.IconName = task.Meta.QuickSort ? "quicksort" : "cow";
                    task.TintColor = "#178B82";
                    break;
                case SchedulerTaskType.Report:
                    // A report name not listed here leaves the name, icon and colour untouched,
                    // yet the task is still returned.
                    switch (task.Meta.ReportName)
                    {
                        case SortingReportType.AnimalsInHeat:
                            // When the report's flag is set, the flag's own translation key names
                            // the task; otherwise the report type's enum name is used as the key.
                            // The same pattern repeats below with MarkedHealthIssue and
                            // UnassignedTags.
                            task.TaskName = task.Meta.CowsForAI
                                ? textSourceConverter.GetTranslation("CowsForAI")
                                : textSourceConverter.GetTranslation(task.Meta.ReportName.ToString());
                            task.IconName = "breeding";
                            task.TintColor = "#B3C235";
                            break;
                        case SortingReportType.AnestrusCows:
                        case SortingReportType.IrregularHeats:
                            task.TaskName = task.Meta.CowsForAI
                                ? textSourceConverter.GetTranslation("CowsForAI")
                                : textSourceConverter.GetTranslation(task.Meta.ReportName.ToString());
                            task.IconName = "heat";
                            task.TintColor = "#B3C235";
                            break;
                        case SortingReportType.SuspectedForAbortion:
                            task.TaskName = task.Meta.CowsForAI
                                ? textSourceConverter.GetTranslation("CowsForAI")
                                : textSourceConverter.GetTranslation(task.Meta.ReportName.ToString());
                            task.IconName = "abortion";
                            task.TintColor = "#B3C235";
                            break;
                        case SortingReportType.AnimalsToInspect:
                            task.TaskName = task.Meta.MarkedHealthIssue
                                ? textSourceConverter.GetTranslation("MarkedHealthIssue")
                                : textSourceConverter.GetTranslation(task.Meta.ReportName.ToString());
                            task.IconName = "health";
                            task.TintColor = "#F04C39";
                            break;
                        case SortingReportType.Health:
                            task.TaskName = task.Meta.MarkedHealthIssue
                                ? textSourceConverter.GetTranslation("MarkedHealthIssue")
                                : textSourceConverter.GetTranslation(task.Meta.ReportName.ToString());
                            task.IconName = "health";
                            task.TintColor = "#F04C39";
                            break;
                        case SortingReportType.AnimalDistress:
                            task.TaskName = task.Meta.MarkedHealthIssue
                                ? textSourceConverter.GetTranslation("MarkedHealthIssue")
                                : textSourceConverter.GetTranslation(task.Meta.ReportName.ToString());
                            task.IconName = "distress";
                            task.TintColor = "#F04C39";
                            break;
                        case SortingReportType.TagMaintenanceCalls:
                            task.TaskName = task.Meta.UnassignedTags
                                ? textSourceConverter.GetTranslation("UnassignedTags")
                                : textSourceConverter.GetTranslation(task.Meta.ReportName.ToString());
                            task.IconName = "maintenance";
                            task.TintColor = "#1999D6";
                            break;
                        case SortingReportType.PregnancyProbability:
                            task.TaskName = textSourceConverter.GetTranslation(task.Meta.ReportName.ToString());
                            task.IconName = "preg_check";
                            task.TintColor = "#1999D6";
                            break;
                    }

                    break;
                case SchedulerTaskType.UnidentifiedAnimals:
                    task.TaskName = textSourceConverter.GetTranslation("UnidentifiedAnimals");
                    task.IconName = "unidentified_animals";
                    task.TintColor = "#053040";
                    break;
                default:
                    AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak(
                        $"Missing SchedulerTask Type {task?.Type}");
                    return null;
            }

            return task;
        }

        /// <summary>
        /// Starts a blank task for the given shift, with minDate stored as CurrentDate; Type and
        /// IconName are not assigned here.
        /// </summary>
        public static SchedulerTaskModel CreateNewSchedulerTask(int shiftId, DateTime shiftDate, string shiftTitle,
            DateTime minDate)
        {
            return new SchedulerTaskModel
            {
                ShiftId = shiftId,
                ShiftDate = shiftDate,
                ShiftTitle = shiftTitle,
                TaskName = TextSourceValueConverter.Instance.GetTranslation("NewTask"),
                TintColor = "#1999D6",
                CurrentDate = minDate
            };
        }

        /// <summary>
        /// Both bounds are exclusive for Current. A start at or after now counts as Future, so a
        /// shift starting this instant is Future. Anything else, including a shift ending exactly
        /// now, is Past: at 16:00 an 08:00–16:00 shift gives Past.
        /// </summary>
        public static ShiftTimeType GetShiftTimeType(DateTime shiftStartTime, DateTime shiftEndTime)
        {
            var now = GetServerNowTime();
            if (shiftStartTime < now &&
                now < shiftEndTime)
            {
                return ShiftTimeType.Current;
            }

            if (shiftStartTime >= now)
            {
                return ShiftTimeType.Future;
            }

            return ShiftTimeType.Past;
        }

        public static bool IsPastShift(SortingSchedulerCustomAppointment cell)
        {
            return GetShiftTimeType(cell.ShiftStartDateTime, cell.ShiftEndDateTime) == ShiftTimeType.Past;
        }

        /// <summary>
        /// Returns device local time when the login has no UTC offset. Otherwise it converts to UTC
        /// and adds the offset in minutes, so an offset of 120 gives UTC plus two hours. It needs
        /// an ILoginService registered with LoginData and TimeZone set.
        /// </summary>
        public static DateTime GetServerNowTime()
        {
            var now = DateTime.Now;
            var loginService = Mvx.IoCProvider.Resolve<ILoginService>();
            if (loginService.LoginData.TimeZone.UtcOffset != null)
            {
                now = now.ToUniversalTime().AddMinutes(loginService.LoginData.TimeZone.UtcOffset.Value);
            }

            return now;
        }
    }
}
