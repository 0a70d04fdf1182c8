// Stand-in for the farm server (host): the one farm held in memory and the endpoints the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Outbox;

namespace FarmServer
{
    internal partial class Farm
    {
        private readonly object _lock = new object();
        private readonly JObject _farm;
        private readonly JObject _licence = new JObject();
        private readonly Dictionary<string, int> _outbox = new Dictionary<string, int>();
        private readonly List<JObject> _softwareBatch = new List<JObject>();
        private readonly List<(string Method, string[] Parts, Func<Request, (int, JToken)> Run)> _routes = new List<(string, string[], Func<Request, (int, JToken)>)>();

        public Farm(JObject farm)
        {
            _farm = farm;
            // A saved farm keeps its outbox versions; the seed has none, so every key starts at 1.
            var saved = farm["outbox"] as JObject;
            farm.Remove("outbox");
            foreach (var key in Enum.GetNames(typeof(OutboxKey)))
            {
                _outbox[key] = (int?)saved?[key] ?? 1;
            }
            Routes();
        }

        public IReadOnlyList<JObject> SoftwareBatchRequests
        {
            get
            {
                lock (_lock)
                {
                    return _softwareBatch.ToList();
                }
            }
        }

        public void SetLicence(JObject licence)
        {
            lock (_lock)
            {
                // A field set to null is taken away again.
                _licence.Merge(licence, new JsonMergeSettings { MergeNullValueHandling = MergeNullValueHandling.Merge });
                foreach (var p in _licence.Properties().Where(p => p.Value.Type == JTokenType.Null).ToList())
                {
                    p.Remove();
                }
                Bump(nameof(OutboxKey.Login), nameof(OutboxKey.PremiumTrialStarts));
            }
        }

        public JObject Snapshot()
        {
            lock (_lock)
            {
                return (JObject)_farm.DeepClone();
            }
        }

        public void Restore(JObject snapshot)
        {
            lock (_lock)
            {
                var siresChanged = !JToken.DeepEquals(_farm["sires"], snapshot["sires"]);
                var search = new JArray(Search());
                _farm.RemoveAll();
                _farm.Merge(snapshot.DeepClone());
                if (!JToken.DeepEquals(search, new JArray(Search())))
                {
                    Bump(nameof(OutboxKey.Search));
                }
                if (siresChanged)
                {
                    Bump(nameof(OutboxKey.SireList));
                }
            }
        }

        public JObject Animal(string name)
        {
            lock (_lock)
            {
                return (JObject)Col("animals").OfType<JObject>().FirstOrDefault(a => (string)a["animalName"] == name)?.DeepClone();
            }
        }

        // A change made on the farm, not by the app: the item joins the collection and the outbox reports it.
        public void AddOnFarm(string collection, JObject item, string outboxKey)
        {
            lock (_lock)
            {
                Add(collection, item);
                Bump(outboxKey);
            }
        }

        private string FarmId => (string)_farm["farmId"];

        public void SaveTo(string file)
        {
            lock (_lock)
            {
                var saved = (JObject)_farm.DeepClone();
                saved["outbox"] = JObject.FromObject(_outbox);
                System.IO.File.WriteAllText(file, saved.ToString());
            }
        }

        public (int, JToken) Handle(Request r, string user, string pass, string farmIdHeader)
        {
            lock (_lock)
            {
                if (r.Method == "POST" && r.Path.Equals("/SoftwareBatch", StringComparison.OrdinalIgnoreCase))
                {
                    // The identity service is reached with the farm id as both user and password.
                    if (!Same(user, FarmId) || !Same(pass, FarmId))
                    {
                        return (401, Error("Unauthorized"));
                    }
                    // A second request for a version already asked for finds its batch.
                    var exists = _softwareBatch.Any(b => Same((string)b["version"], (string)r.Obj["version"]));
                    _softwareBatch.Add(r.Obj);
                    return (200, new JObject { ["requestId"] = _softwareBatch.Count, ["version"] = r.Obj["version"], ["softwareBatchResponse"] = exists ? "BatchAlreadyExists" : "Valid" });
                }
                r.User = Users().FirstOrDefault(u => Same(user, $"{u["username"]}_{FarmId}_IL01") && (string)u["password"] == pass);
                if (r.User == null || !Same(farmIdHeader, FarmId))
                {
                    return (401, Error("Unauthorized"));
                }
                var segs = r.Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
                foreach (var route in _routes)
                {
                    if (route.Method != r.Method || route.Parts.Length != segs.Length)
                    {
                        continue;
                    }
                    var args = new List<string>();
                    var ok = true;
                    for (var i = 0; i < segs.Length && ok; i++)
                    {
                        if (route.Parts[i] == "*")
                        {
                            ok = int.TryParse(segs[i], out _);
                            args.Add(segs[i]);
                        }
                        else
                        {
                            ok = Same(route.Parts[i], segs[i]);
                        }
                    }
                    if (ok)
                    {
                        r.Args = args.ToArray();
                        return route.Run(r);
                    }
                }
                return (404, Error("No such endpoint: " + r.Method + " " + r.Path));
            }
        }

        private void On(string method, string template, Func<Request, (int, JToken)> run)
        {
            _routes.Add((method, template.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(p => p.StartsWith("{") ? "*" : p).ToArray(), run));
        }

        private void Routes()
        {
            // Sign-in, configuration, licence terms, outbox.
            // Each user approves the farm's licence terms once; the terms greet the user by first name.
            On("GET", "/v2/auth/login", r => Ok(new JObject { ["authorized"] = true, ["isEulaRequired"] = r.User["eulaApproved"]?.Value<bool>() != true, ["failures"] = new JArray() }));
            On("GET", "/v4/auth/configuration", r => Ok(Configuration(r)));
            On("GET", "/v2/auth/eula", r =>
            {
                var eula = (JObject)Eula().DeepClone();
                eula["approved"] = r.User["eulaApproved"]?.Value<bool>() == true;
                eula["name"] = r.User["firstName"];
                return Ok(eula);
            });
            On("POST", "/v2/auth/eula", r =>
            {
                r.User["eulaApproved"] = r.Obj.GetValue("approved", StringComparison.OrdinalIgnoreCase)?.Value<bool?>() ?? false;
                return (200, new JObject());
            });
            On("GET", "/system/herdmanagement", r => Maybe(_farm["herdManagement"]));
            On("GET", "/system/herdmanagement/herds", r => Ok(new JObject { ["herds"] = _farm["herds"] ?? new JArray() }));
            On("GET", "/server/sync", r => (200, new JObject { ["polls"] = JObject.FromObject(_outbox.ToDictionary(k => k.Key, k => k.Value.ToString())) }));
            On("GET", "/v2/system/about", r => Ok(About()));
            On("GET", "/v2/auth/network/configuration", r => Maybe(_farm["network"]));
            On("GET", "/auth/premiumtrial", r => Maybe(_licence["premiumTrial"]));
            On("PUT", "/v2/auth/premiumtrial", r =>
            {
                if (_licence["premiumTrial"] is not JObject trial)
                {
                    return (404, Error("No premium trial"));
                }
                trial.Merge(r.Obj);
                return (200, trial);
            });
            // The identity service's batch reaches the farm server as an upgrade; installing it lifts the server to its version.
            On("GET", "/server/upgrade", r => Ok(new JObject { ["upgradeavailable"] = _softwareBatch.Count > 0 }));
            On("PUT", "/server/upgrade", r =>
            {
                if (_softwareBatch.Count == 0)
                {
                    return (404, Error("No upgrade"));
                }
                _licence.Remove("displayVersion");
                _softwareBatch.Clear();
                return (200, new JObject { ["requested"] = true });
            });
            On("POST", "/datasharing/signin", r =>
            {
                var id = Guid.NewGuid().ToString();
                Col("dataSharing").Add(new JObject { ["correlationId"] = id, ["pollingStatus"] = "Pending", ["request"] = r.Obj });
                return Ok(new JObject { ["correlationId"] = id });
            });
            // The sign-in is pending for the first poll; then the data-sharing admin's name and password decide it.
            On("GET", "/datasharing/signin", r =>
            {
                var signIn = Col("dataSharing").OfType<JObject>().FirstOrDefault(d => (string)d["correlationId"] == r.Q("correlationId"));
                if (signIn == null || (string)signIn["pollingStatus"] != "Pending")
                {
                    return Maybe(signIn);
                }
                if (signIn["polled"] == null)
                {
                    signIn["polled"] = true;
                    return Ok(signIn);
                }
                var admin = _farm["dataSharingAdmin"];
                var ok = admin != null && Same((string)signIn["request"]["adminName"], (string)admin["adminName"]) && (string)signIn["request"]["password"] == (string)admin["password"];
                signIn["pollingStatus"] = ok ? "Success" : "Failed";
                signIn["succeeded"] = ok;
                signIn[ok ? "provisioningLink" : "error"] = ok ? admin["provisioningLink"] : "WrongCredentials";
                return Ok(signIn);
            });

            // Search and dashboard.
            On("GET", "/search", r => Collection(Search()));
            On("GET", "/v2/reports", r => Ok(new JObject
            {
                ["reports"] = new JArray(Col("reports").OfType<JObject>()
                    .Where(x => r.Q("favoritesOnly") != "true" || x["isFavorite"]?.Value<bool>() == true)
                    .Select(x => new JObject { ["key"] = x["id"], ["name"] = x["name"], ["category"] = x["category"], ["isFavorite"] = x["isFavorite"] ?? false, ["rowCount"] = ReportRows(x).Count() }))
            }));
            On("PUT", "/v2/reports/{id}", r =>
            {
                var rep = Find("reports", r.Id(0));
                if (rep == null)
                {
                    return (404, Error("No such report"));
                }
                rep["isFavorite"] = r.Obj["isFavorite"]?.Value<bool>() ?? false;
                Bump(nameof(OutboxKey.ReportsBrowse));
                return Ok("Updated");
            });
            On("GET", "/v2/reports/{id}", r =>
            {
                var rep = Find("reports", r.Id(0));
                return rep == null ? (404, Error("No such report")) : Ok(Report(rep, rep["keyType"]?.ToString() ?? "Cow", ReportRows(rep), r, "report" + rep["id"]));
            });
            On("PUT", "/v2/reports/{id}/changesort", r => SaveSort("report" + r.Args[0], r));
            On("GET", "/alerts", r => Ok(Col("alerts")));
            On("GET", "/dashboardkpis", r => Ok(new JArray(Col("kpis").OfType<JObject>().Where(k => r.Q("favoritesOnly") != "true" || k["isFavorite"]?.Value<bool>() == true))));
            On("PUT", "/dashboardkpis", r =>
            {
                var b = r.Obj;
                var add = b["NewFavorite"] ?? b["newFavorite"];
                var name = Name<ObroMex.Core.Enums.KpiName>(add ?? b["FavoriteToRemove"] ?? b["favoriteToRemove"]);
                var kpi = Col("kpis").OfType<JObject>().FirstOrDefault(k => Same((string)k["name"], name));
                if (kpi == null)
                {
                    return (404, Error("No such KPI"));
                }
                // A category has one favourite KPI: a new one takes the place of the old.
                foreach (var other in Col("kpis").OfType<JObject>().Where(k => add != null && Same((string)k["category"], (string)kpi["category"])))
                {
                    other["isFavorite"] = false;
                }
                kpi["isFavorite"] = add != null;
                Bump(nameof(OutboxKey.FavoriteKpiUpdated));
                // The KPI screens read the change as done only from "succeeded".
                return Ok(new JObject { ["succeeded"] = true, ["failures"] = new JArray() });
            });
            On("GET", "/dashboardwidgets", r => Maybe(_farm["widgets"]?[r.Q("name") ?? ""]));
            // A widget's setup is kept with the widget, so the next read returns it.
            On("PUT", "/dashboardwidgets/setup", r =>
            {
                if (_farm["widgets"]?[(string)r.Obj["widgetName"] ?? ""] is not JObject widget)
                {
                    return (404, Error("No such widget"));
                }
                widget["setup"] = r.Obj;
                return (200, new JObject());
            });

            // Lists (reports built from the farm's animals, groups and branches).
            foreach (var fin in new[] { false, true })
            {
                var p = fin ? "/finishing" : "";
                On("GET", p + "/animals", r => AnimalList(r, fin, false, p));
                On("GET", p + "/animals/culled", r => AnimalList(r, fin, true, p));
                On("PUT", p + "/animals/changesort", r => SaveSort(p + "/animals", r));
                On("PUT", p + "/animals/culled/changesort", r => SaveSort(p + "/animals/culled", r));
                On("PUT", "/v3" + p + "/groups/changesort", r => SaveSort("/v3" + p + "/groups", r));
                On("GET", "/v3" + p + "/groups", r => r.Q("projection") == "groupsMetaData"
                    ? Ok(new JObject { ["groupMetadata"] = new JObject
                    {
                        ["groups"] = new JArray(Groups(fin).Select(GroupMeta)), ["branches"] = _farm["configuration"]?["possibleGroupBranches"],
                        ["healthIndexDefaultThreshold"] = _farm["healthIndexDefaultThreshold"],
                        ["nextGroupNumber"] = Col("groups").OfType<JObject>().Select(g => (int?)g["groupNumber"] ?? 0).DefaultIfEmpty(0).Max() + 1
                    } })
                    : Ok(Report(List("groups"), "Group", Groups(fin), r, "/v3" + p + "/groups")));
                On("GET", "/v3" + p + "/groups/{id}/animals", r => Ok(Report(List("animals"), "Cow", Animals(fin).Where(a => (int?)a["groupId"] == r.Id(0)), r, "group")));
                On("GET", "/v3" + p + "/groups/{id}", r => GroupCard(r));
                On("POST", "/v3" + p + "/groups", r => SaveGroup(r, null, fin));
                On("PUT", "/v3" + p + "/groups/{id}", r => SaveGroup(r, r.Id(0), fin));
                On("DELETE", "/v3" + p + "/groups/{id}", r => RemoveGroup(r.Id(0)));
                On("POST", p + "/animals/cows", r => AddAnimal(r, "Female", fin));
                On("POST", p + "/animals/males", r => AddAnimal(r, "Male", fin));
                On("GET", p + "/animals/{id}/details", r => AnimalDetails(r));
                On("PUT", p + "/animals/{id}/details", r => EditDetails(r));
                On("GET", p + "/animals/{id}/graphs/{g}", r => Graph("animal", r));
                On("GET", p + "/groups/{id}/graphs/{g}", r => Graph("group", r));
            }
            On("GET", "/v2/cows/{id}/graphs/{g}", r => Graph("animal", r));
            On("PUT", "/animals/{id}/isculled", r =>
            {
                var a = Find("animals", r.Id(0));
                if (a == null)
                {
                    return (404, Error("AnimalNotFound"));
                }
                a["isCulled"] = r.Obj["newState"]?.Value<bool>() ?? r.Obj["NewState"]?.Value<bool>() ?? false;
                Bump(nameof(OutboxKey.Search));
                return (200, new JObject { ["failures"] = new JArray() });
            });

            // Events.
            On("GET", "/animals/{id}/events", r => AnimalEvents(r));
            On("POST", "/animals/{id}/events", r => SaveEvent(r, null));
            On("PUT", "/animals/{id}/events/{e}", r => SaveEvent(r, r.Id(1)));
            On("DELETE", "/animals/{id}/events/{e}", r =>
            {
                var ev = Events(r.Id(0))?.OfType<JObject>().FirstOrDefault(e => (int?)e["eventId"] == r.Id(1));
                if (ev == null)
                {
                    return (404, Error("No such event"));
                }
                ev.Remove();
                return (200, new JObject());
            });

            // Branches (finishing).
            On("GET", "/finishing/groupbranches", r => Ok(Report(List("branches"), "Branch", Col("branches").OfType<JObject>(), r, "/finishing/groupbranches")));
            On("PUT", "/finishing/groupbranches/changesort", r => SaveSort("/finishing/groupbranches", r));
            On("GET", "/finishing/groupbranches/{id}", r => Maybe(BranchInfo(Find("branches", r.Id(0)))));
            On("GET", "/finishing/groupbranches/{id}/groups", r => Ok(Report(List("groups"), "Group", Groups(true).Where(g => (int?)g["branchId"] == r.Id(0)), r, "branch")));
            On("GET", "/finishing/groupbranches/{id}/graphs/{g}", r => Graph("branch", r));
            On("POST", "/finishing/groupbranches", r => { Add("branches", r.Obj); Bump(nameof(OutboxKey.Search)); return Ok(new JObject { ["failures"] = new JArray() }); });
            On("PUT", "/finishing/groupbranches", r => { var (st, b) = Replace("branches", r.Obj, nameof(OutboxKey.Search)); return st == 200 ? (200, b) : (st, b); });
            On("DELETE", "/finishing/groupbranches/{id}", r => Remove("branches", r.Id(0), nameof(OutboxKey.Search)) ? Ok(new JObject { ["failures"] = new JArray() }) : (404, Error("No such branch")));

            // Graph setups.
            On("GET", "/graphs/{type}", r =>
            {
                // A reset puts the farm's default setup back in place of the saved one.
                if (r.Q("projection") == "resetsetup")
                {
                    (_farm["graphSetups"] as JObject)?.Remove(r.Args[0]);
                }
                return Maybe(_farm["graphSetups"]?[r.Args[0]] ?? _farm["graphSetupDefaults"]?[r.Args[0]]);
            });
            On("PUT", "/graphs/{type}", r =>
            {
                var setups = _farm["graphSetups"] as JObject ?? (JObject)(_farm["graphSetups"] = new JObject());
                setups[r.Args[0]] = r.Obj;
                return (200, new JObject { ["failures"] = new JArray() });
            });

            // Sires.
            On("GET", "/bulls", r => Collection(Col("sires")));
            On("POST", "/bulls", r => { var s = Add("sires", r.Obj); Bump(nameof(OutboxKey.SireList)); return Ok(s); });
            On("PUT", "/bulls", r => { var (st, b) = Replace("sires", r.Obj, nameof(OutboxKey.SireList)); return st == 200 ? Ok(b) : (st, b); });
            On("DELETE", "/bulls/{id}", r => Remove("sires", r.Id(0), nameof(OutboxKey.SireList)) ? Ok(new JObject { ["failures"] = new JArray() }) : (404, Error("No such sire")));

            // LED lights.
            // The farm's LED switch is the configuration's flag, which sign-in and the outbox's re-read return.
            On("GET", "/system/ledoperation/toggle", r => (200, new JObject { ["isEnabled"] = _farm["configuration"]?["isLedOperationEnabled"] ?? false }));
            On("PUT", "/system/ledoperation/toggle", r =>
            {
                _farm["configuration"]["isLedOperationEnabled"] = r.Obj["isEnabled"]?.Value<bool>() ?? false;
                Bump(nameof(OutboxKey.LedOperationActiviation));
                return (200, new JObject { ["failures"] = new JArray() });
            });
            On("GET", "/ledoperation/reports", r => Ok(new JObject { ["reports"] = Led()["reports"] ?? new JArray() }));
            On("GET", "/ledoperation/scheduledtask", r => (200, new JObject { ["result"] = LedCol("tasks") }));
            On("POST", "/ledoperation/scheduledtask", r => (200, LedTask(AddTo(LedCol("tasks"), r.Obj, "id"))));
            On("PUT", "/ledoperation/scheduledtask/{id}", r =>
            {
                var (status, task) = ReplaceIn(LedCol("tasks"), r.Id(0), r.Obj, "id");
                return status == 200 ? (200, LedTask((JObject)task)) : (status, task);
            });
            On("DELETE", "/ledoperation/scheduledtask/{id}", r => RemoveFrom(LedCol("tasks"), r.Id(0), "id"));
            On("PUT", "/ledoperation/scheduledtask/{id}/enabled", r =>
            {
                var t = LedCol("tasks").OfType<JObject>().FirstOrDefault(x => (int?)x["id"] == r.Id(0));
                if (t == null)
                {
                    return (404, Error("No such task"));
                }
                t["isEnabled"] = r.Obj["isEnabled"] ?? r.Obj["IsEnabled"];
                return (200, new JObject());
            });
            On("POST", "/ledoperation/adhoctask", r =>
            {
                // The report's animals (their ids) light up, the report named as the reason.
                var ids = r.Obj["animalIds"]?.Select(x => (string)x).ToList() ?? new List<string>();
                var rep = Find("reports", (int?)r.Obj["reportId"] ?? -1);
                foreach (var a in Col("animals").OfType<JObject>().Where(a => ids.Contains((string)a["id"])))
                {
                    a["ledStatus"] = "On";
                    a["ledReasons"] = new JArray(new JObject { ["reportId"] = r.Obj["reportId"], ["reportName"] = rep?["name"], ["reportCategory"] = rep?["category"] });
                }
                return Ok(new JObject { ["failures"] = new JArray() });
            });
            On("POST", "/ledoperation/turnledoff", r =>
            {
                var ids = r.Obj["animalIds"]?.Select(x => (int)x).ToList() ?? new List<int>();
                foreach (var a in Col("animals").OfType<JObject>().Where(a => ids.Contains((int)a["id"])))
                {
                    a.Remove("ledStatus");
                    a.Remove("ledReasons");
                }
                return Ok(new JObject { ["failures"] = new JArray() });
            });
            On("GET", "/ledoperation/ledlightingreport", r => Ok(new JObject
            {
                ["animals"] = new JArray(Col("animals").OfType<JObject>().Where(a => a["ledStatus"] != null).Select(a => new JObject
                {
                    ["animalId"] = a["id"], ["animalNumber"] = a["animalName"], ["ledStatus"] = a["ledStatus"], ["groupName"] = GroupName(a), ["dimAge"] = a["dim"] ?? 0,
                    ["reportReasons"] = a["ledReasons"] ?? new JArray()
                }))
            }));

            // Sorting gate.
            SortingRoutes();

            // Working lists.
            On("GET", "/workinglist", r => Ok(Col("workingLists")));
            On("POST", "/workinglist", r => (200, Add("workingLists", r.Obj)));
            On("PUT", "/workinglist/{id}", r => Replace("workingLists", r.Obj));
            On("DELETE", "/workinglist/{id}", r => Remove("workingLists", r.Id(0)) ? (200, new JObject()) : (404, Error("No such list")));
            On("GET", "/workinglist/reports", r => Ok(new JArray(Col("reports").OfType<JObject>().Select(x => new JObject { ["id"] = x["id"], ["name"] = x["name"], ["filters"] = new JArray() }))));
            On("GET", "/workinglist/{id}", r =>
            {
                var w = Find("workingLists", r.Id(0));
                if (w == null)
                {
                    return (404, Error("No such list"));
                }
                // Each setting brings a report's animals or one animal with its beeps; an animal keeps the most beeps
                // and every report of the list it appears in.
                var animals = new Dictionary<int, JObject>();
                foreach (var s in (w["settings"] as JArray ?? new JArray()).OfType<JObject>())
                {
                    var rep = Find("reports", (int?)s.GetValue("reportId", StringComparison.OrdinalIgnoreCase) ?? -1);
                    var animalId = (int?)s.GetValue("animalId", StringComparison.OrdinalIgnoreCase);
                    foreach (var a in rep != null ? ReportRows(rep) : Col("animals").OfType<JObject>().Where(a => (int?)a["id"] == animalId))
                    {
                        if (!animals.TryGetValue((int)a["id"], out var x))
                        {
                            animals[(int)a["id"]] = x = new JObject
                            {
                                ["animalId"] = a["id"], ["animalName"] = a["animalName"], ["groupName"] = GroupName(a), ["dimOrAge"] = a["dim"] ?? 0,
                                ["lactationStatus"] = a["status"] ?? "None", ["rfIdTagNumber"] = a["rfidTag"], ["numberOfBeeps"] = 0, ["appearInReports"] = new JArray()
                            };
                        }
                        if (rep != null)
                        {
                            ((JArray)x["appearInReports"]).Add(rep["name"]);
                        }
                        x["numberOfBeeps"] = Math.Max((int)x["numberOfBeeps"], (int?)s.GetValue("numberOfBeeps", StringComparison.OrdinalIgnoreCase) ?? 1);
                    }
                }
                return (200, new JObject { ["workingListId"] = w["id"], ["workingListName"] = w["workingListName"], ["animals"] = new JArray(animals.Values) });
            });

            // Group routine notes and events.
            foreach (var p in new[] { "", "/finishing" })
            {
                var col = p == "" ? "notes" : "notesFinishing";
                On("GET", p + "/grouproutines/notes", r => r.Q("projection") == "metadata"
                    ? Ok(new JObject { ["groups"] = new JArray(Groups(p != "").Select(GroupMeta)), ["names"] = new JArray(Col(col).Select(n => (string)n["name"]).Distinct().Select((n, i) => new JObject { ["id"] = i + 1, ["value"] = n })) })
                    : (200, new JObject { ["result"] = Col(col) }));
                On("POST", p + "/grouproutines/notes", r => string.IsNullOrWhiteSpace((string)r.Obj["name"]) ? Fail("NoteNameIsMissing", "Name") : Ok(Add(col, Note(r))));
                On("PUT", p + "/grouproutines/notes/{id}", r => { if (string.IsNullOrWhiteSpace((string)r.Obj["name"])) return Fail("NoteNameIsMissing", "Name"); var (s, b) = Replace(col, Note(r)); return (s, s == 200 ? new JObject { ["result"] = b } : b); });
                On("DELETE", p + "/grouproutines/notes/{id}", r => Remove(col, r.Id(0)) ? (200, new JObject()) : (404, Error("No such note")));
            }
            On("GET", "/grouproutines/events", r => r.Q("projection") == "metadata"
                ? Ok(new JObject { ["eventTypes"] = new JArray("Milking", "LockUpTime", "Cooling", "FeedPushUp"), ["groups"] = new JArray(Groups(false).Select(GroupMeta)) })
                : Collection(Col("routineEvents")));
            On("POST", "/grouproutines/events", r => { Add("routineEvents", Note(r)); return Ok(new JObject()); });
            On("PUT", "/grouproutines/events/{id}", r => { r.Obj["id"] = r.Id(0); var (s, b) = Replace("routineEvents", Note(r)); return (s, s == 200 ? new JObject { ["result"] = new JObject() } : b); });
            On("DELETE", "/grouproutines/events/{id}", r => Remove("routineEvents", r.Id(0)) ? Ok(new JObject()) : (404, Error("No such event")));
        }

        // A note or routine event keeps its groups' names beside their ids, as their lists show them.
        private JObject Note(Request r)
        {
            r.Obj["groups"] = new JArray((r.Obj["groupIds"] as JArray ?? new JArray()).Select(id => Find("groups", (int)id)).Where(g => g != null)
                .Select(g => new JObject { ["id"] = g["id"], ["number"] = g["groupNumber"], ["name"] = g["groupName"] }));
            return r.Obj;
        }

        // ---- sign-in ----

        private JObject Configuration(Request r)
        {
            var user = (JObject)r.User.DeepClone();
            user.Remove("password");
            var conf = new JObject
            {
                ["farmId"] = FarmId,
                ["farmName"] = _farm["farmName"],
                ["farmMode"] = _farm["farmMode"],
                ["version"] = _farm["version"],
                ["displayVersion"] = _farm["displayVersion"],
                ["user"] = user
            };
            conf.Merge(_farm["configuration"]);
            // No licence is modelled: the plan parameters name no bundle and no state; server status, plan and premium
            // trial come only from a test's SetLicence.
            conf["BizModeParameters"] = new JObject();
            foreach (var p in _licence.Properties().Where(p => p.Name != "premiumTrial"))
            {
                conf[p.Name] = p.Value.DeepClone();
            }
            return conf;
        }

        // About: the farm, its server state and business model, its third party and each population's plan, from the licence
        // (no state and no plans unless a test sets them).
        private JObject About()
        {
            var bundles = _licence["BizModeParameters"];
            var thirdParty = (string)_farm["configuration"]?["thirdPartyName"] ?? "None";
            return new JObject
            {
                ["farmId"] = FarmId, ["farmName"] = _farm["farmName"], ["version"] = _farm["displayVersion"], ["state"] = _licence["ServerStatus"],
                ["bizModel"] = Eula()["bizModel"] ?? "Undefined", ["linked"] = thirdParty != "None", ["thirdParty"] = thirdParty == "None" ? null : new JObject { ["name"] = thirdParty },
                ["populationPlan"] = new JObject(new[] { ("Cows", "ApplicationBundle"), ("YoungStock", "YoungStockApplicationBundle"), ("Finishing", "FinishingApplicationBundle") }
                    .Where(p => bundles?[p.Item2] != null).Select(p => new JProperty(p.Item1, bundles[p.Item2])))
            };
        }

        private JObject Eula() => _farm["eula"] as JObject ?? (JObject)(_farm["eula"] = new JObject { ["version"] = "1" });

        private IEnumerable<JObject> Users() => Col("users").OfType<JObject>();

        // ---- entities ----

        private JArray Col(string name) => _farm[name] as JArray ?? (JArray)(_farm[name] = new JArray());

        private JObject Led() => _farm["led"] as JObject ?? (JObject)(_farm["led"] = new JObject());

        private JArray LedCol(string name) => Led()[name] as JArray ?? (JArray)(Led()[name] = new JArray());

        // A scheduled LED task as the farm keeps it: its groups and animals by name, and the farm's own rights on it.
        private JObject LedTask(JObject task)
        {
            task["groups"] = new JArray((task["groupIds"] as JArray ?? new JArray()).Select(id => Find("groups", (int)id)).Where(g => g != null)
                .Select(g => new JObject { ["id"] = g["id"], ["number"] = g["groupNumber"], ["name"] = g["groupName"] }));
            task["animals"] = new JArray((task["animalIds"] as JArray ?? new JArray()).Select(id => Find("animals", (int)id)).Where(a => a != null)
                .Select(a => new JObject { ["id"] = a["id"], ["animalName"] = a["animalName"] }));
            task["isEditable"] = task["isDeletable"] = task["isSuspendable"] = true;
            // The lights blink from the start time for the task's duration (minutes); times are seconds of the day.
            task["endTime"] = ((int?)task["startTime"] ?? 0) + 60 * ((int?)task["duration"] ?? 0);
            return task;
        }

        private JObject Sorting() => _farm["sorting"] as JObject ?? (JObject)(_farm["sorting"] = new JObject());

        private JArray SortCol(string name) => Sorting()[name] as JArray ?? (JArray)(Sorting()[name] = new JArray());

        private JObject List(string name) => _farm["lists"]?[name] as JObject ?? new JObject { ["name"] = name, ["columns"] = new JArray() };

        private JObject Find(string col, int id) => Col(col).OfType<JObject>().FirstOrDefault(x => (int?)x["id"] == id);

        private IEnumerable<JObject> Animals(bool finishing) => Col("animals").OfType<JObject>().Where(a => (a["finishing"]?.Value<bool>() ?? false) == finishing);

        private IEnumerable<JObject> Groups(bool finishing) => Col("groups").OfType<JObject>().Where(a => (a["finishing"]?.Value<bool>() ?? false) == finishing);

        // An animal's or group's plan: the licence's bundle for its operation (none unless a test sets one).
        private JToken Plan(JObject entity) => _licence["BizModeParameters"]?[entity["finishing"]?.Value<bool>() == true ? "FinishingApplicationBundle" : "ApplicationBundle"] ?? "None";

        private string GroupName(JObject animal) => (string)Find("groups", (int?)animal["groupId"] ?? -1)?["groupName"];

        // A branch as its card reads it: the name the farm keeps (as written) is shown as is.
        private JObject BranchInfo(JObject b) => b == null ? null : new JObject
        {
            ["id"] = b["id"], ["groupBranchName"] = new JObject { ["value"] = Value(b, "groupBranchName"), ["isLocalization"] = false }, ["groupBranchNumber"] = Value(b, "groupBranchNumber")
        };

        private JObject GroupMeta(JObject g) => new JObject { ["id"] = g["id"], ["number"] = g["groupNumber"], ["name"] = g["groupName"], ["branch"] = g["branch"], ["isDefault"] = g["isDefaultGroup"] ?? false };

        private JObject Add(string col, JObject item) => AddTo(Col(col), item, "id");

        private static JObject AddTo(JArray col, JObject item, string idKey)
        {
            item = (JObject)item.DeepClone();
            var id = col.OfType<JObject>().Select(x => (int?)x[idKey] ?? 0).DefaultIfEmpty(0).Max() + 1;
            foreach (var p in item.Properties().Where(p => Same(p.Name, idKey)).ToList())
            {
                p.Remove();
            }
            item[idKey] = id;
            col.Add(item);
            return item;
        }

        private (int, JToken) Replace(string col, JObject item, params string[] bump)
        {
            var id = (int?)(item["id"] ?? item["Id"]) ?? -1;
            return ReplaceIn(Col(col), id, item, "id", bump);
        }

        private (int, JToken) ReplaceIn(JArray col, int id, JObject item, string idKey, params string[] bump)
        {
            var old = col.OfType<JObject>().FirstOrDefault(x => (int?)x[idKey] == id);
            if (old == null)
            {
                return (404, Error("Not found"));
            }
            foreach (var p in item.Properties().ToList())
            {
                var existing = old.Properties().FirstOrDefault(o => Same(o.Name, p.Name));
                if (existing != null)
                {
                    existing.Value = p.Value.DeepClone();
                }
                else
                {
                    old[p.Name] = p.Value.DeepClone();
                }
            }
            old[idKey] = id;
            Bump(bump);
            return (200, old);
        }

        private bool Remove(string col, int id, params string[] bump) => RemoveFrom(Col(col), id, "id", bump).Item1 == 200;

        private (int, JToken) RemoveFrom(JArray col, int id, string idKey, params string[] bump)
        {
            var old = col.OfType<JObject>().FirstOrDefault(x => (int?)x[idKey] == id);
            if (old == null)
            {
                return (404, Error("Not found"));
            }
            old.Remove();
            Bump(bump);
            return (200, new JObject());
        }

        private IEnumerable<JObject> Search()
        {
            foreach (var a in Col("animals").OfType<JObject>().Where(a => a["isCulled"]?.Value<bool>() != true))
            {
                yield return new JObject
                {
                    ["entityType"] = (string)a["sex"] == "Male" ? "Male" : "Cow", ["entityId"] = a["id"], ["entityName"] = a["animalName"],
                    ["entityRfidTagNumber"] = a["rfidTag"], ["operationType"] = a["finishing"]?.Value<bool>() == true ? "BeefFinishing" : "BeefBreeding"
                };
            }
            foreach (var g in Col("groups").OfType<JObject>())
            {
                yield return new JObject
                {
                    ["entityType"] = "Group", ["entityId"] = g["id"], ["entityName"] = g["groupName"], ["entityAlias"] = g["groupNumber"]?.ToString(),
                    ["operationType"] = g["finishing"]?.Value<bool>() == true ? "BeefFinishing" : "BeefBreeding"
                };
            }
            foreach (var b in Col("branches").OfType<JObject>())
            {
                yield return new JObject { ["entityType"] = "Branch", ["entityId"] = b["id"], ["entityName"] = Value(b, "groupBranchName"), ["operationType"] = "BeefFinishing" };
            }
        }

        // ---- reports ----

        // A report's rows are the farm's animals that match its "where" fields.
        private IEnumerable<JObject> ReportRows(JToken rep)
        {
            var where = rep["where"] as JObject ?? new JObject();
            return Col("animals").OfType<JObject>().Where(a => where.Properties().All(p => Same(Value(a, p.Name)?.ToString(), p.Value.ToString())));
        }

        private (int, JToken) AnimalList(Request r, bool finishing, bool culled, string prefix)
        {
            // The add-animal pickers: the groups, the tags not yet on an animal and (for cows) the sires.
            if (r.Q("projection") is "cowsMetaData" or "malesMetaData")
            {
                var meta = new JObject
                {
                    ["groupList"] = new JArray(Groups(finishing).Select(GroupMeta)),
                    ["rfidTagList"] = new JArray(Col("freeTags").OfType<JObject>().Where(t => (string)t["tagType"] == "RfId")),
                    ["renrevelTagList"] = new JArray(Col("freeTags").OfType<JObject>().Where(t => (string)t["tagType"] == "Renrevel"))
                };
                if (r.Q("projection") == "cowsMetaData" && !finishing)
                {
                    meta["sireList"] = Col("sires");
                }
                return Ok(meta);
            }
            var animals = Animals(finishing).Where(a => (a["isCulled"]?.Value<bool>() ?? false) == culled);
            return Ok(Report(List(culled ? "culled" : "animals"), "Cow", animals, r, prefix + (culled ? "/animals/culled" : "/animals")));
        }

        private JToken Value(JObject e, string field)
        {
            switch (field.ToLowerInvariant())
            {
                case "groupname" when e["groupName"] == null:
                    return GroupName(e);
                case "numberofanimals":
                    return Col("animals").OfType<JObject>().Count(a => (int?)a["groupId"] == (int?)e["id"] && a["isCulled"]?.Value<bool>() != true);
                default:
                    var p = e.Properties().FirstOrDefault(x => Same(x.Name, field));
                    return p?.Value is JValue v ? v : null;
            }
        }

        private JObject Report(JObject def, string keyType, IEnumerable<JObject> entities, Request r, string sortKey)
        {
            var columns = def["columns"] as JArray ?? new JArray();
            var rows = entities.Select(e =>
            {
                var row = new JObject();
                foreach (var c in columns.OfType<JObject>())
                {
                    row[(string)c["key"]] = Value(e, (string)(c["field"] ?? c["key"]));
                }
                return row;
            }).ToList();
            var total = rows.Count;

            // The values a filter can choose from: each filterable column's values in the unfiltered rows.
            var filterValues = new JArray(columns.OfType<JObject>().Where(c => c["isFilterEnable"]?.Value<bool>() == true).Select(c => new JObject
            {
                ["calculationName"] = c["key"], ["isLocalization"] = false,
                ["values"] = new JArray(rows.Select(x => x[(string)c["key"]]?.ToString()).Where(v => !string.IsNullOrEmpty(v)).Distinct().OrderBy(v => v).Select(v => new JObject { ["key"] = v, ["value"] = v }))
            }));
            // Conditions as the client writes them, joined by " And ": "Key In ('a','b')", "Key Eq v", "Key Ne v",
            // "Key Gt n", "Key Lt n", "Key IRn (a,b)" (between), "Key ORn (a,b)" (outside).
            foreach (var cond in (r.Q("filter") ?? "").Split(" And ", StringSplitOptions.RemoveEmptyEntries))
            {
                var m = System.Text.RegularExpressions.Regex.Match(cond.Trim(), @"^(\S+) (In|Eq|Ne|Gt|Lt|IRn|ORn) (.*)$");
                if (m.Success)
                {
                    var key = m.Groups[1].Value;
                    var op = m.Groups[2].Value;
                    var vals = m.Groups[3].Value.Trim().TrimStart('(').TrimEnd(')').Split(',').Select(v => v.Trim().Trim('\'')).ToList();
                    rows = rows.Where(x => Matches(x[key], op, vals)).ToList();
                }
            }
            if (r.Q("filterColumnName") is string fcol && r.Q("filterValue") is string fval)
            {
                rows = rows.Where(x => Same(x[fcol]?.ToString(), fval)).ToList();
            }
            var afterFilter = rows.Count;

            var sort = r.Q("sort") ?? (string)(_farm["sorts"]?[sortKey]) ?? (string)def["sort"];
            if (!string.IsNullOrEmpty(sort))
            {
                var desc = sort.StartsWith("-");
                var key = sort.TrimStart('-', '+');
                Func<JObject, IComparable> by = x => x[key] is JValue v && v.Value is IComparable c ? (c is long l ? (double)l : c is string s ? s : c is double d ? d : c.ToString()) : "";
                rows = (desc ? rows.OrderByDescending(by, Comparer<IComparable>.Create(Cmp)) : rows.OrderBy(by, Comparer<IComparable>.Create(Cmp))).ToList();
            }
            if (int.TryParse(r.Q("limit"), out var limit) && limit > 0)
            {
                rows = rows.Take(limit).ToList();
            }
            for (var i = 0; i < rows.Count; i++)
            {
                rows[i]["rowNumber"] = i + 1;
            }

            var cols = new JArray(columns.OfType<JObject>().Select(c => (JObject)c.DeepClone()));
            cols.Add(new JObject { ["key"] = "rowNumber", ["name"] = "rowNumber", ["type"] = "Hidden", ["displayType"] = "None" });
            return new JObject
            {
                ["meta"] = new JObject
                {
                    ["reportId"] = def["id"] ?? 0, ["reportUid"] = def["id"] ?? 0, ["reportKeyType"] = keyType, ["reportName"] = def["name"],
                    ["lastUpdated"] = Now(), ["reportTime"] = Now(), ["rowCount"] = rows.Count, ["rowTotal"] = total, ["rowTotalAfterFilter"] = afterFilter,
                    ["isAllowOverrideSorting"] = true, ["filterValues"] = filterValues,
                    // The report's own on-off filter (the insemination window), sent back as filterColumnName.
                    ["filter"] = def["filter"]
                },
                ["columns"] = cols,
                ["rows"] = new JArray(rows),
                ["coloring"] = new JArray(),
                ["navigation"] = new JArray(),
                // Every row offers the actions its report or list names.
                ["rowActions"] = new JArray(def["actions"] is JArray actions && actions.Count > 0
                    ? rows.Select(x => new JObject { ["rowNumber"] = x["rowNumber"], ["actions"] = new JArray(actions.Select(t => new JObject { ["type"] = t })) })
                    : Enumerable.Empty<JObject>())
            };
        }

        private static bool Matches(JToken cell, string op, List<string> vals)
        {
            var text = cell?.ToString() ?? "";
            var num = double.TryParse(text, out var n) ? n : (double?)null;
            var bounds = vals.Select(v => double.TryParse(v, out var b) ? b : double.NaN).ToList();
            switch (op)
            {
                case "In":
                    return vals.Any(v => Same(v, text));
                case "Eq":
                    return Same(vals[0], text);
                case "Ne":
                    return !Same(vals[0], text);
                case "Gt":
                    return num > bounds[0];
                case "Lt":
                    return num < bounds[0];
                case "IRn":
                    return bounds.Count == 2 && num >= bounds[0] && num <= bounds[1];
                default:
                    return bounds.Count == 2 && (num < bounds[0] || num > bounds[1]);
            }
        }

        private static int Cmp(IComparable a, IComparable b)
        {
            if (a.GetType() == b.GetType())
            {
                return a.CompareTo(b);
            }
            return string.CompareOrdinal(a.ToString(), b.ToString());
        }

        private (int, JToken) SaveSort(string key, Request r)
        {
            var sorts = _farm["sorts"] as JObject ?? (JObject)(_farm["sorts"] = new JObject());
            var sort = (string)r.Obj["newSortBy"];
            sorts[key] = sort;
            return Ok(r.Obj);
        }

        // ---- cards ----

        private (int, JToken) AnimalDetails(Request r)
        {
            var a = Find("animals", r.Id(0));
            if (a == null)
            {
                return (404, Error("AnimalNotFound"));
            }
            switch (r.Q("projection"))
            {
                case "animalInfo":
                    return Ok(new JObject
                    {
                        ["animalId"] = a["animalName"], ["animalName"] = a["animalName"], ["sex"] = a["sex"], ["status"] = a["status"],
                        ["groupId"] = a["groupId"], ["groupName"] = GroupName(a), ["isCulled"] = a["isCulled"] ?? false, ["plan"] = Plan(a)
                    });
                case "eventsTimeline":
                    // The lactation status and numbers follow the animal, which events change.
                    return Ok(new JObject { ["lactationStatus"] = a["status"], ["lactationNumber"] = a["lactationNumber"] ?? 0, ["dim"] = a["dim"] ?? 0 });
                case "animalInfoMetaData":
                    // What an edited detail may take: the groups of the animal's operation and the farm's sires.
                    return Ok(new JObject { ["groups"] = new JArray(Groups(a["finishing"]?.Value<bool>() == true).Select(GroupMeta)), ["sireList"] = Col("sires") });
                default:
                    return Ok(new JObject { ["animalId"] = a["id"], ["details"] = Details(a) });
            }
        }

        private JArray Details(JObject a)
        {
            var details = a["details"] as JArray ?? new JArray();
            foreach (var d in details.OfType<JObject>())
            {
                // Name, tags and group follow the animal record, which events and edits change.
                var field = (string)d["name"] switch { "AnimalName" => "animalName", "RfidTag" => "rfidTag", "RenrevelTag" => "renrevelTag", _ => null };
                if (field != null)
                {
                    d["value"] = a[field];
                }
                else if ((string)d["name"] == "Group" && Find("groups", (int?)a["groupId"] ?? -1) is JObject g)
                {
                    d["value"] = GroupMeta(g);
                }
            }
            return details;
        }

        private (int, JToken) EditDetails(Request r)
        {
            var a = Find("animals", r.Id(0));
            if (a == null)
            {
                return (404, Error("AnimalNotFound"));
            }
            var details = a["details"] as JArray ?? (JArray)(a["details"] = new JArray());
            foreach (var d in (r.Obj["details"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var name = Name<ObroMex.Core.Enums.DetailName>(d["name"] ?? d["Name"]);
                var value = d["value"] ?? d["Value"];
                // An animal keeps a number: an empty one is refused, as when it is added.
                if (name == "AnimalName" && string.IsNullOrWhiteSpace((string)value))
                {
                    return Fail("AnimalIDCantBeEmpty", "AnimalName");
                }
                var old = details.OfType<JObject>().FirstOrDefault(x => (string)x["name"] == name);
                if (old != null)
                {
                    old["value"] = value?.DeepClone();
                }
                if (name == "AnimalName")
                {
                    a["animalName"] = value;
                }
                else if (name == "Group" && (value?["id"] ?? value?["Id"]) is JToken gid)
                {
                    a["groupId"] = gid;
                }
            }
            Bump(nameof(OutboxKey.Search));
            return (200, new JObject { ["animalId"] = a["id"], ["details"] = Details(a) });
        }

        private JArray Events(int animalId) => Find("animals", animalId) is JObject a ? a["events"] as JArray ?? (JArray)(a["events"] = new JArray()) : null;

        private (int, JToken) AnimalEvents(Request r)
        {
            var events = Events(r.Id(0));
            if (events == null)
            {
                return (404, Error("AnimalNotFound"));
            }
            switch (r.Q("projection"))
            {
                case "availableEvents":
                    // The finishing events come only with the farm's finishing bundle.
                    var finishing = (string)_licence["BizModeParameters"]?["FinishingApplicationBundle"] is string bundle && bundle != "None";
                    return Collection(new JArray((_farm["availableEvents"] as JArray ?? new JArray()).Where(e => finishing || e["finishingBundle"]?.Value<bool>() != true)));
                case "metadata":
                    var meta = _farm["eventMetadata"]?[r.Q("type") ?? ""] as JObject;
                    if (meta != null)
                    {
                        // The group pickers list the farm's current groups.
                        meta = (JObject)meta.DeepClone();
                        foreach (var key in new[] { "groups", "cowGroups", "newbornsGroups", "cowsGroupsSameLactation", "cowsGroupsNewLactation" }.Where(k => meta[k] != null))
                        {
                            meta[key] = new JArray(Groups(false).Select(GroupMeta));
                        }
                        if (meta["sires"] != null)
                        {
                            meta["sires"] = Col("sires").DeepClone();
                        }
                        if (meta.ContainsKey("animalTag"))
                        {
                            // The tag screens: the animal's own tag of that kind and the farm's free ones.
                            var kind = r.Q("type").Contains("RfId") ? "RfId" : "Renrevel";
                            var number = Find("animals", r.Id(0))[kind == "RfId" ? "rfidTag" : "renrevelTag"];
                            meta["animalTag"] = number == null || number.Type == JTokenType.Null ? null : new JObject { ["tagType"] = kind, ["tagNumber"] = number };
                            meta["unassignedTags"] = new JArray(Col("freeTags").OfType<JObject>().Where(t => (string)t["tagType"] == kind));
                        }
                        if (meta["inseminations"] != null)
                        {
                            meta["inseminations"] = new JArray(events.OfType<JObject>().Where(e => ((string)e["type"])?.EndsWith("Breeding") == true).Select(e => e.DeepClone()));
                        }
                    }
                    return Maybe(meta);
                default:
                    var sorted = events.OfType<JObject>().OrderByDescending(e => (long?)e["startDateTime"] ?? 0);
                    return (200, new JObject { ["result"] = new JArray(sorted) });
            }
        }

        private (int, JToken) SaveEvent(Request r, int? eventId)
        {
            var a = Find("animals", r.Id(0));
            if (a == null)
            {
                return (404, Error("AnimalNotFound"));
            }
            var events = Events(r.Id(0));
            var ev = new JObject();
            foreach (var p in r.Obj.Properties())
            {
                ev[char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1)] = p.Value.DeepClone();
            }
            var type = Name<EventType>(ev["type"]);
            ev["type"] = type;
            ev["animalId"] = a["id"];
            ev["animalName"] = a["animalName"];
            ev["reportingDateTime"] = Now();
            ev["deletable"] = true;
            ev["editable"] = true;
            if (eventId == null)
            {
                ev = AddTo(events, ev, "eventId");
            }
            else
            {
                var (s, body) = ReplaceIn(events, eventId.Value, ev, "eventId");
                if (s != 200)
                {
                    return (s, body);
                }
                ev = (JObject)body;
            }
            var newGroupId = 0;
            switch (type)
            {
                case "ChangeGroup":
                    newGroupId = (int?)ev["newGroupId"] ?? 0;
                    if (Find("groups", newGroupId) == null)
                    {
                        return (400, new JObject { ["failures"] = new JArray(new JObject { ["key"] = "AnimalGroupNotValid", ["fieldName"] = "NewGroupId" }) });
                    }
                    a["groupId"] = newGroupId;
                    break;
                case "Culling":
                    a["isCulled"] = true;
                    break;
                case "Calving":
                    a["lactationNumber"] = ((int?)a["lactationNumber"] ?? 0) + 1;
                    a["status"] = "Fresh";
                    a["dim"] = 0;
                    // Each live newborn with a number becomes an animal of its group.
                    foreach (var calf in (ev["newborns"] as JArray ?? new JArray()).OfType<JObject>().Where(c => Name<ObroMex.Core.Models.Enums.Condition>(c["Condition"] ?? c["condition"]) == "Alive"))
                    {
                        var calfName = (string)(calf["AnimalName"] ?? calf["animalName"]);
                        if (!string.IsNullOrWhiteSpace(calfName))
                        {
                            var female = Name<ObroMex.Core.Models.Enums.Sex>(calf["Sex"] ?? calf["sex"]) == "Female";
                            Add("animals", new JObject
                            {
                                ["animalName"] = calfName, ["sex"] = female ? "Female" : "Male", ["status"] = female ? "Heifer" : "BullCalf",
                                ["groupId"] = calf["DestinationGroup"] ?? calf["destinationGroup"], ["lactationNumber"] = 0, ["isCulled"] = false,
                                ["events"] = new JArray(new JObject { ["type"] = "Birth", ["startDateTime"] = ev["startDateTime"], ["eventId"] = 1, ["animalName"] = calfName, ["deletable"] = false, ["editable"] = false })
                            });
                        }
                    }
                    break;
                case "Breeding":
                    a["status"] = "Inseminated";
                    break;
                case "PositivePregnancyCheck":
                    a["status"] = "Pregnant";
                    break;
                case "NegativePregnancyCheck":
                    a["status"] = "Open";
                    break;
                case "DryOff":
                    a["status"] = "Dry";
                    break;
                case "AbortionSameLactation":
                    a["status"] = "Open";
                    break;
                case "AbortionNewLactation":
                    a["lactationNumber"] = ((int?)a["lactationNumber"] ?? 0) + 1;
                    a["status"] = "Fresh";
                    break;
                case "DoNotBreed":
                    // A do-not-breed event is active until its end date (stop sets it to now).
                    ev["active"] = ev["endDate"] == null || ev["endDate"].Type == JTokenType.Null || (long)ev["endDate"] > Now();
                    break;
                // The wand's assignments and pairings set the tag they carry, as the tag events do.
                case "AssignRfIdTag":
                case "ChangeRfIdTag":
                case "NFC_UPDATE_RFID":
                case "NFC_REPLACE_RFID":
                    a["rfidTag"] = ev["tag"]?["TagNumber"] ?? a["rfidTag"];
                    Bump(nameof(OutboxKey.RfIdTags));
                    break;
                case "RemoveRfIdTag":
                    a["rfidTag"] = null;
                    Bump(nameof(OutboxKey.RfIdTags));
                    break;
                case "AssignRenrevelTag":
                case "ChangeRenrevelTag":
                case "NFC_UPDATE_COW_ID":
                case "NFC_REPLACE_COW_ID":
                case "RFidTag":
                case "RenrevelTag":
                    a["renrevelTag"] = ev["tag"]?["TagNumber"] ?? a["renrevelTag"];
                    break;
                case "RemoveRenrevelTag":
                    a["renrevelTag"] = null;
                    break;
            }
            // Calving, dry off, abortion and weaning move the animal to the group chosen on the screen.
            if ((int?)ev["destinationGroup"] is int group && Find("groups", group) != null)
            {
                a["groupId"] = newGroupId = group;
            }
            TakeFreeTags(a);
            Bump(nameof(OutboxKey.Search), nameof(OutboxKey.EntityAlerts));
            var reply = (JObject)ev.DeepClone();
            reply["result"] = new JObject { ["newGroupId"] = newGroupId, ["isFinishing"] = a["finishing"] ?? false, ["isChangeOperation"] = false };
            return (200, reply);
        }

        private (int, JToken) GroupCard(Request r)
        {
            var g = Find("groups", r.Id(0));
            if (g == null)
            {
                return (404, Error("No such group"));
            }
            var members = Col("animals").OfType<JObject>().Where(a => (int?)a["groupId"] == (int?)g["id"] && a["isCulled"]?.Value<bool>() != true).ToList();
            if (r.Q("projection") == "groupInfo")
            {
                return Ok(new JObject { ["groupId"] = g["id"], ["groupName"] = g["groupName"], ["animalId"] = g["groupNumber"]?.ToString(), ["plan"] = Plan(g) });
            }
            var bullIds = (g["bullIds"] as JArray ?? new JArray()).Select(x => (int)x).ToList();
            var card = new JObject
            {
                ["id"] = g["id"], ["groupNumber"] = g["groupNumber"], ["groupName"] = g["groupName"], ["branchId"] = g["branchId"], ["branchName"] = g["branchName"] ?? g["branch"],
                ["isRemovable"] = members.Count == 0 && g["isDefaultGroup"]?.Value<bool>() != true, ["isDefaultGroup"] = g["isDefaultGroup"] ?? false,
                ["numberOfAnimals"] = members.Count, ["totalRenrevelTag"] = members.Count(a => a["renrevelTag"] != null),
                ["assignedBulls"] = new JArray(Col("sires").OfType<JObject>().Where(s => bullIds.Contains((int)s["id"]))),
                ["heatIndexThreshold"] = g["heatIndexThreshold"] ?? 0
            };
            if (members.Count > 0)
            {
                card["averageLactationNumber"] = members.Average(a => (double?)a["lactationNumber"] ?? 0);
                card["averageDIMAge"] = members.Average(a => (double?)a["dim"] ?? 0);
                card["percentagePregnant"] = 100.0 * members.Count(a => (string)a["status"] == "Pregnant") / members.Count;
            }
            return Ok(card);
        }

        private (int, JToken) SaveGroup(Request r, int? id, bool finishing)
        {
            var b = new JObject();
            foreach (var p in r.Obj.Properties())
            {
                b[char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1)] = p.Value.DeepClone();
            }
            var number = (int?)b["groupNumber"];
            if (number != null && Col("groups").OfType<JObject>().Any(g => (int?)g["groupNumber"] == number && (int?)g["id"] != id))
            {
                return (400, new JObject { ["failures"] = new JArray(new JObject { ["key"] = "GeneralFailure", ["fieldName"] = "GroupNumber" }) });
            }
            b.Remove("numberOfAnimals");
            b["finishing"] = finishing;
            JToken saved;
            if (id == null)
            {
                saved = Add("groups", b);
            }
            else
            {
                var (s, body) = ReplaceIn(Col("groups"), id.Value, b, "id");
                if (s != 200)
                {
                    return (s, body);
                }
                saved = body;
            }
            Bump(nameof(OutboxKey.Search));
            return (200, saved);
        }

        private (int, JToken) RemoveGroup(int id)
        {
            if (Col("animals").OfType<JObject>().Any(a => (int?)a["groupId"] == id && a["isCulled"]?.Value<bool>() != true))
            {
                return (400, new JObject { ["result"] = new JObject { ["failures"] = new JArray(new JObject { ["key"] = "OperationIsNotSupported", ["fieldName"] = "Group" }) } });
            }
            return Remove("groups", id, nameof(OutboxKey.Search)) ? Ok(new JObject { ["failures"] = new JArray() }) : (404, Error("No such group"));
        }

        private (int, JToken) AddAnimal(Request r, string sex, bool finishing)
        {
            var b = r.Obj;
            var name = (string)(b["animalName"] ?? b["AnimalName"]);
            if (string.IsNullOrWhiteSpace(name))
            {
                return Fail("AnimalIDCantBeEmpty", "AnimalName");
            }
            if (Col("animals").OfType<JObject>().Any(a => Same((string)a["animalName"], name)))
            {
                return Fail("AnimalIdAlreadyInUse", "AnimalName");
            }
            var groupId = (int?)(b["group"] ?? b["Group"])?.SelectToken("id", false) ?? (int?)(b["group"] ?? b["Group"])?["Id"];
            if (groupId == null || Find("groups", groupId.Value) == null)
            {
                return Fail("AnimalGroupNotValid", "Group");
            }
            var a = Add("animals", new JObject
            {
                ["animalName"] = name, ["sex"] = sex, ["groupId"] = groupId, ["isCulled"] = false, ["finishing"] = finishing,
                ["status"] = sex == "Male" ? "BullCalf" : ((int?)b["lactation"] ?? 0) > 0 ? "Open" : "Heifer",
                ["lactationNumber"] = b["lactation"] ?? 0,
                ["rfidTag"] = (b["rfidTag"] as JObject)?["TagNumber"], ["renrevelTag"] = (b["renrevelTag"] as JObject)?["TagNumber"], ["orn"] = b["oRN"],
                ["birthDate"] = (long?)b["birthDate"], ["events"] = new JArray()
            });
            // The card's details: each field the add form posted, kept as the farm's own animals keep them.
            a["details"] = new JArray(new (string Name, string Category, string Type, JToken Value)[]
            {
                ("AnimalName", "AnimalId", "String", name), ("RfidTag", "AnimalId", "String", a["rfidTag"]), ("RenrevelTag", "AnimalId", "String", a["renrevelTag"]),
                ("Orn", "AnimalId", "String", a["orn"]), ("Group", "Assignment", "GroupMetaDataModel", null), ("LactationNumber", "Lactation", "Integer", a["lactationNumber"]),
                ("LastCalvingDate", "Lactation", "Long", (long?)b["calvingDate"]), ("BirthDate", "Pedigree", "Long", a["birthDate"]), ("EntryDate", "Pedigree", "Long", (long?)b["herdEntryDateTime"])
            }.Where(d => d.Name == "Group" || d.Value?.Type is not (null or JTokenType.Null))
                .Select(d => new JObject { ["name"] = d.Name, ["category"] = d.Category, ["type"] = d.Type, ["isEditable"] = d.Name is "AnimalName" or "Group", ["value"] = d.Value }));
            TakeFreeTags(a);
            Bump(nameof(OutboxKey.Search));
            return Ok(new JObject { ["failures"] = new JArray() });
        }

        // An entity's graph: the series the request names (every one when it names none), its events only when asked for;
        // a known entity with no readings has empty series.
        private (int, JToken) Graph(string kind, Request r)
        {
            if (Find(kind == "branch" ? "branches" : kind + "s", r.Id(0)) == null)
            {
                return (404, Error("No data"));
            }
            var graph = _farm["graphs"]?[kind]?[r.Args[0]]?[r.Args[1]]?.DeepClone() as JObject ?? new JObject { ["series"] = new JArray(), ["eventsSeries"] = new JArray() };
            // The group's values without its sick and early-lactation animals, where the farm has them.
            var filtered = graph["healthAndDim"];
            graph.Remove("healthAndDim");
            if (r.Q("filter") == "healthAndDim" && filtered is JObject)
            {
                graph = (JObject)filtered;
            }
            var names = r.Q("Series")?.Split(',', StringSplitOptions.RemoveEmptyEntries);
            if (names != null && graph["series"] is JArray series)
            {
                graph["series"] = new JArray(series.Where(s => names.Contains((string)s["seriesName"])));
            }
            if ((r.Q("ShowEvents") ?? r.Q("Events")) != "True")
            {
                graph.Remove("eventsSeries");
            }
            return Ok(graph);
        }

        // ---- helpers ----

        // A free tag that is now on the animal is no longer offered.
        private void TakeFreeTags(JObject a)
        {
            foreach (var t in Col("freeTags").OfType<JObject>().Where(t => Same((string)t["tagNumber"], (string)a[(string)t["tagType"] == "RfId" ? "rfidTag" : "renrevelTag"])).ToList())
            {
                t.Remove();
            }
        }

        private void Bump(params string[] keys)
        {
            foreach (var k in keys)
            {
                _outbox[k] = _outbox.TryGetValue(k, out var v) ? v + 1 : 1;
            }
        }

        private static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        private static (int, JToken) Ok(JToken result) => (200, new JObject { ["result"] = result });

        private static (int, JToken) Maybe(JToken result, bool wrap = true) => result == null || result.Type == JTokenType.Null ? (404, Error("No data")) : wrap ? Ok(result) : (200, result);

        private static (int, JToken) Collection(IEnumerable<JToken> items)
        {
            var list = new JArray(items.ToList());
            return (200, new JObject { ["offset"] = 0, ["limit"] = list.Count, ["total"] = list.Count, ["result"] = list });
        }

        private static (int, JToken) Fail(string key, string field) =>
            (400, new JObject { ["result"] = new JObject { ["failures"] = new JArray(new JObject { ["key"] = key, ["fieldName"] = field }) } });

        private static JObject Error(string message) => new JObject { ["error"] = message };

        // Enum values arrive as names or numbers, depending on the model's converter.
        private static string Name<T>(JToken token) where T : struct, Enum
        {
            if (token == null)
            {
                return null;
            }
            if (token.Type == JTokenType.Integer)
            {
                return Enum.GetName(typeof(T), (int)token) ?? token.ToString();
            }
            return (string)token;
        }
    }
}
