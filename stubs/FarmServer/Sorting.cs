// Stand-in for the farm server (host): the sorting gate. The farm keeps its sorting tasks; each task falls on the days
// and shifts its schedule gives, which places it in the scheduler's weeks and puts its animals in those shifts' reports.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ObroMex.Core.Models.Outbox;

namespace FarmServer
{
    internal partial class Farm
    {
        private void SortingRoutes()
        {
            On("GET", "/sorting/configuration", r =>
            {
                var conf = Sorting()["configuration"]?.DeepClone() as JObject;
                foreach (var s in conf?["shifts"]?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
                {
                    s["isCurrent"] = (int)s["shiftId"] == CurrentShift().ShiftId;
                }
                return Maybe(conf, false);
            });
            On("GET", "/sorting/scheduler", r => Scheduler(int.TryParse(r.Q("relativeWeek"), out var w) ? w : 0));
            On("POST", "/sorting/quick", r => { QuickSort((string)r.Obj["animalid"]); Bump(nameof(OutboxKey.ShiftUpdated)); return (200, new JObject()); });
            On("GET", "/sorting/tasks", r =>
            {
                var ids = (r.Q("ids") ?? "").Split(',').ToList();
                return (200, new JObject { ["tasks"] = new JArray(SortCol("tasks").OfType<JObject>().Where(t => ids.Contains((string)t["taskId"]))) });
            });
            On("GET", "/sorting/task/{id}", r => Maybe(SortCol("tasks").OfType<JObject>().FirstOrDefault(t => (int?)t["taskId"] == r.Id(0)), false));
            On("POST", "/v2/sorting/task/{id}", r => { AddTo(SortCol("tasks"), r.Obj, "taskId"); Bump(nameof(OutboxKey.ShiftUpdated)); return (200, new JObject()); });
            On("PUT", "/v2/sorting/task/{id}", r => ReplaceIn(SortCol("tasks"), r.Id(0), r.Obj, "taskId", nameof(OutboxKey.ShiftUpdated)));
            On("DELETE", "/sorting/task/{id}", r => RemoveFrom(SortCol("tasks"), r.Id(0), "taskId", nameof(OutboxKey.ShiftUpdated)));
            // The current shift and the ones before it, newest first; a shift's id names its day and configured shift.
            On("GET", "/sorting/shifts/pagination", r =>
            {
                var shifts = new JArray();
                var (day, shift) = CurrentShift();
                for (var i = 0; i < 4 && shift != 0; i++)
                {
                    shifts.Add(new JObject
                    {
                        ["id"] = ShiftKey(day, shift), ["name"] = ShiftConf(shift)?["name"], ["shiftConfigId"] = shift, ["isCurrent"] = i == 0,
                        ["startDateTime"] = Epoch(ShiftStart(day, shift)), ["endDateTime"] = Epoch(ShiftEnd(day, shift))
                    });
                    (day, shift) = PreviousShift(day, shift);
                }
                return (200, new JObject { ["shifts"] = shifts, ["date"] = Epoch(FarmNow().Date) });
            });
            On("GET", "/v2/sorting/report", r =>
            {
                var (day, shift) = int.TryParse(r.Q("shiftId"), out var key) ? (new DateTime(2000, 1, 1).AddDays(key / 10), key % 10) : CurrentShift();
                var rows = SortingRows(day, shift).ToList();
                var sorted = ShiftEnd(day, shift) <= FarmNow();
                for (var i = 0; i < rows.Count; i++)
                {
                    rows[i]["rowNumber"] = i + 1;
                    rows[i]["sortedCalculation"] = sorted ? "Sorted" : "NotSorted";
                }
                return Ok(new JObject
                {
                    ["meta"] = new JObject { ["reportName"] = "Sorting", ["rowCount"] = rows.Count, ["rowTotal"] = rows.Count, ["sortedAnimalsCount"] = sorted ? rows.Count : 0 },
                    ["rows"] = new JArray(rows)
                });
            });
        }

        // A quick sort puts the animal in the current shift's quick-sort task, which its first animal makes, sorting to the first pen.
        private void QuickSort(string animal)
        {
            var (day, shift) = CurrentShift();
            var task = SortCol("tasks").OfType<JObject>().FirstOrDefault(t => t["quickSort"]?.Value<bool>() == true && OnShift(t, day, shift))
                ?? AddTo(SortCol("tasks"), new JObject
                {
                    ["type"] = "animals", ["quickSort"] = true, ["date"] = Epoch(day), ["comment"] = "Quick sort", ["animals"] = new JArray(), ["groups"] = new JArray(),
                    ["penId"] = Sorting()["configuration"]?["pens"]?.First?["penId"], ["schedule"] = new JObject { ["type"] = "single", ["shiftId"] = shift }
                }, "taskId");
            ((JArray)task["animals"]).Add(animal);
        }

        // The farm's clock: the configuration's UTC offset is in minutes.
        private DateTime FarmNow() => DateTime.UtcNow.AddMinutes((double?)_farm["configuration"]?["timeZone"]?["utcOffset"] ?? 0);

        private long Epoch(DateTime farmTime) => new DateTimeOffset(farmTime.AddMinutes(-((double?)_farm["configuration"]?["timeZone"]?["utcOffset"] ?? 0)), TimeSpan.Zero).ToUnixTimeSeconds();

        private DateTime FarmDate(JToken epoch) => DateTimeOffset.FromUnixTimeSeconds((long?)epoch ?? 0).UtcDateTime.AddMinutes((double?)_farm["configuration"]?["timeZone"]?["utcOffset"] ?? 0).Date;

        private List<JObject> ShiftConfs() => (Sorting()["configuration"]?["shifts"] as JArray ?? new JArray()).OfType<JObject>().ToList();

        private JObject ShiftConf(int shift) => ShiftConfs().FirstOrDefault(s => (int)s["shiftId"] == shift);

        private static int ShiftKey(DateTime day, int shift) => (int)(day - new DateTime(2000, 1, 1)).TotalDays * 10 + shift;

        // A shift runs from its start time on its day to its end time, the next day when it ends before it starts.
        private DateTime ShiftStart(DateTime day, int shift) => day.AddMilliseconds((double?)ShiftConf(shift)?["startTime"] ?? 0);

        private DateTime ShiftEnd(DateTime day, int shift)
        {
            var end = day.AddMilliseconds((double?)ShiftConf(shift)?["endTime"] ?? 0);
            return end <= ShiftStart(day, shift) ? end.AddDays(1) : end;
        }

        private (DateTime Day, int ShiftId) CurrentShift()
        {
            var now = FarmNow();
            foreach (var day in new[] { now.Date, now.Date.AddDays(-1) })
            {
                foreach (var s in ShiftConfs())
                {
                    if (ShiftStart(day, (int)s["shiftId"]) <= now && now < ShiftEnd(day, (int)s["shiftId"]))
                    {
                        return (day, (int)s["shiftId"]);
                    }
                }
            }
            return (now.Date, 0);
        }

        private (DateTime, int) PreviousShift(DateTime day, int shift)
        {
            var order = ShiftConfs().OrderBy(s => (long?)s["startTime"] ?? 0).Select(s => (int)s["shiftId"]).ToList();
            var i = order.IndexOf(shift);
            return i > 0 ? (day, order[i - 1]) : (day.AddDays(-1), order.Last());
        }

        private static JToken Field(JToken o, string name) => (o as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);

        private static List<int> Ints(JToken list) => (list as JArray ?? new JArray()).Select(x => (int)x).ToList();

        // Whether a task falls on that day and shift: once (its date and shift), on a number of days from its date
        // (repeated animals), or every WeekGap weeks on its days of the week (1 is Sunday) from its date's week.
        private bool OnShift(JObject task, DateTime day, int shift)
        {
            var s = Field(task, "schedule");
            var start = FarmDate(Field(task, "date"));
            var shifts = Field(s, "selectAllShifts")?.Value<bool>() == true ? ShiftConfs().Select(c => (int)c["shiftId"]).ToList() : Ints(Field(s, "shiftIds")).Where(id => id > 0).ToList();
            var weekGap = (int?)Field(s, "weekGap") ?? 0;
            var repeatDays = (int?)Field(s, "repeatDays") ?? 0;
            var repeats = Field(s, "withRepetitions")?.Value<bool>() == true || (string)Field(s, "type") != "single";
            if (!repeats || shifts.Count == 0)
            {
                return day == start && shift == ((int?)Field(s, "shiftId") ?? 0);
            }
            if (day < start || !shifts.Contains(shift))
            {
                return false;
            }
            if (weekGap > 0)
            {
                var weeks = (int)(day.AddDays(-(int)day.DayOfWeek) - start.AddDays(-(int)start.DayOfWeek)).TotalDays / 7;
                return weeks % weekGap == 0 && Ints(Field(s, "daysOfWeek")).Contains((int)day.DayOfWeek + 1);
            }
            return (day - start).TotalDays < repeatDays;
        }

        private (int, JToken) Scheduler(int relativeWeek)
        {
            var now = FarmNow();
            var start = now.Date.AddDays(-(int)now.DayOfWeek + 7 * relativeWeek);
            var current = CurrentShift();
            var tasks = SortCol("tasks").OfType<JObject>().ToList();
            var scheduled = new HashSet<DateTime>();
            var shifts = new JArray();
            foreach (var conf in ShiftConfs())
            {
                var shift = (JObject)conf.DeepClone();
                var id = (int)conf["shiftId"];
                shift["isCurrent"] = id == current.ShiftId;
                shift["schedulerDays"] = new JArray(Enumerable.Range(0, 7).Select(i =>
                {
                    var day = start.AddDays(i);
                    var onShift = tasks.Where(t => OnShift(t, day, id)).ToList();
                    if (onShift.Count > 0)
                    {
                        scheduled.Add(day);
                    }
                    return new JObject { ["date"] = Epoch(day), ["sortingTasks"] = new JArray(onShift.Select(SchedulerTask)) };
                }));
                shifts.Add(shift);
            }
            return (200, new JObject
            {
                ["scheduledDays"] = new JArray(scheduled.OrderBy(d => d).Select(Epoch)), ["shifts"] = shifts,
                ["startDate"] = Epoch(start), ["currentDate"] = Epoch(now), ["relativeWeek"] = relativeWeek
            });
        }

        private JObject SchedulerTask(JObject task)
        {
            var animals = SortingAnimals(task).Count();
            return new JObject
            {
                ["id"] = task["taskId"], ["type"] = task["type"], ["scheduleType"] = Field(Field(task, "schedule"), "type"), ["taskName"] = task["comment"],
                ["meta"] = new JObject { ["numberOfAnimals"] = animals, ["reportName"] = task["report"], ["quickSort"] = task["quickSort"] ?? false }
            };
        }

        // A task's animals: those it names, and the members of its groups.
        private IEnumerable<JObject> SortingAnimals(JObject task)
        {
            var names = (task["animals"] as JArray ?? new JArray()).Select(a => (string)a).ToList();
            var groups = Ints(task["groups"]);
            return Col("animals").OfType<JObject>().Where(a => a["isCulled"]?.Value<bool>() != true && (names.Contains((string)a["animalName"]) || groups.Contains((int?)a["groupId"] ?? -1)));
        }

        private IEnumerable<JObject> SortingRows(DateTime day, int shift)
        {
            var pens = (Sorting()["configuration"]?["pens"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            var time = ShiftStart(day, shift).ToString("HH:mm");
            foreach (var task in SortCol("tasks").OfType<JObject>().Where(t => OnShift(t, day, shift)))
            {
                var pen = (string)pens.FirstOrDefault(p => (int)p["penId"] == ((int?)task["penId"] ?? -1))?["name"];
                foreach (var a in SortingAnimals(task))
                {
                    yield return new JObject
                    {
                        ["cowDatabaseIDCalculation"] = a["id"]?.ToString(), ["animalIDCalculation"] = a["animalName"], ["groupByShiftCalculation"] = GroupName(a),
                        ["sortingPenCalculation"] = pen, ["sortingTimeCalculation"] = time, ["dimAgeCalculation"] = a["dim"]?.ToString(),
                        ["lactationStatusCalculation"] = a["status"], ["sortingCommentCalculation"] = task["comment"], ["sortedBeforeCalculation"] = false,
                        ["sortingReasonCalculation"] = new JObject { ["mainReason"] = "Manual", ["otherReason"] = new JArray(), ["time"] = time },
                        ["sortingTaskNameCalculation"] = new JObject { ["value"] = task["comment"], ["isLocalization"] = false }
                    };
                }
            }
        }
    }
}
