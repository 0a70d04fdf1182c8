/*
 * Turns event data into what the UI needs. From a list of available events it builds action
 * entries, each with a translated name, a view-model type and an icon name. From JSON it picks a
 * concrete event model class by the object's "type" field. Two static dictionaries keyed by
 * EventType drive these lookups, and switch statements give icon names for event types, event
 * names and group routine types, in single and multi variants. A missing mapping is logged through
 * the resolved ILogService and gives a null or empty result instead of an exception. The remaining
 * helpers format and convert weights by the user's language code and round scale and minute
 * values.
 */
using MvvmCross;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Converters;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Events.Lactation;
using ObroMex.Core.Models.Events.NonLactation;
using ObroMex.Core.Models.Events.NonLactation.Tags;
using ObroMex.Core.Models.Events.System;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Core.ViewModels.EventActions.Tags;

namespace ObroMex.Core.Helpers
{
    /// <summary>
    /// Has only static members and no instance state, so the two dictionaries below are shared by
    /// every caller; the code shown only reads them after the static initializer fills them.
    /// </summary>
    public class EventsHelper
    {
        /// <summary>
        /// Each entry fills in the EventName and ViewModelType of the passed EventActionModel in
        /// place and returns that same instance. The second argument is the default translation key
        /// built by GetEventActionModel, such as "EventType_Calving". Types with no entry here
        /// (HerdEntry, Birth, Distress, SystemHeat, SystemHealth, WeanedCalf, User, TagSwUpdate)
        /// keep an empty EventName and are dropped by GetAllowedEventAction.
        /// </summary>
        private static IDictionary<EventType, Func<EventActionModel, string, EventActionModel>> _eventActionViewModel = new Dictionary<EventType, Func<EventActionModel, string, EventActionModel>>
        {
            { EventType.Calving, (eventAction, nameTranslate) =>
                {
                    // GetTranslation runs when the lambda is invoked, not when the dictionary is
                    // built, so the text follows the language active at the time of the call.
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(CalvingActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.Breeding, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(BreedingActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.AutomaticNaturalBreeding, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    // Automatic natural breeding opens the same action view model as manual
                    // breeding and differs only in its translated name.
                    eventAction.ViewModelType = typeof(BreedingActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.PositivePregnancyCheck, (eventAction,
                    nameTranslate) =>
                {
                    // All three pregnancy-check results ignore the per-type key and share the one
                    // "EventType_PregnancyCheck" name and view model, so the merged entry made in
                    // GetAllowedEventAction shows the same label whichever result it came from.
                    eventAction.EventName = GetTranslation("EventType_PregnancyCheck");
                    eventAction.ViewModelType = typeof(PregnancyActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.NegativePregnancyCheck, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation("EventType_PregnancyCheck");
                    eventAction.ViewModelType = typeof(PregnancyActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.UncertainPregnancyCheck, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation("EventType_PregnancyCheck");
                    eventAction.ViewModelType = typeof(PregnancyActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.DryOff, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(DryOffActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.AbortionSameLactation, (eventAction,
                    nameTranslate) =>
                {
                    // The three abortion variants likewise share the fixed "EventType_Abortion"
                    // key and one view model.
                    eventAction.EventName = GetTranslation("EventType_Abortion");
                    eventAction.ViewModelType = typeof(AbortionActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.AbortionNewLactation, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation("EventType_Abortion");
                    eventAction.ViewModelType = typeof(AbortionActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.Abortion, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation("EventType_Abortion");
                    eventAction.ViewModelType = typeof(AbortionActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.Newborns, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(NewBornActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.AssignRenrevelTag, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(AssignRenrevelTagActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.RemoveRenrevelTag, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(RemoveRenrevelTagActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.ChangeRenrevelTag, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(ChangeRenrevelTagActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.AssignRfIdTag, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(AssignRfIdTagActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.RemoveRfIdTag, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(RemoveRfIdTagActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.ChangeRfIdTag, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(ChangeRfIdTagActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.ChangeGroup, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(ChangeGroupActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.SortAnimal, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(SortAnimalActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.Culling, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(CullingActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.DoNotBreed, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(DoNotBreedActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.Unsort, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(UnsortActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.Weaning, (eventAction, nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(WeaningActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.StartBackground, (eventAction, nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(BackgroundingStartActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.StartFinishing, (eventAction,
                    nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(FinishingStartActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.Weight, (eventAction, nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(WeightingActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.Castration, (eventAction, nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    eventAction.ViewModelType = typeof(CastrationActionViewModel);
                    return eventAction;
                }
            },
            {
                EventType.General, (eventAction, nameTranslate) =>
                {
                    eventAction.EventName = GetTranslation(nameTranslate);
                    // General events get the GeneralEventActionViewModel; GetEventIcon pairs this
                    // type with the "comment" icon.
                    eventAction.ViewModelType = typeof(GeneralEventActionViewModel);
                    return eventAction;
                }
            }
        };
        /// <summary>
        /// Deserializers keyed by event type: each entry turns a JObject into the concrete
        /// BaseEventModel subclass for that type. StartFinishing, StartBackground and Castration
        /// share NonLactationEventModel, while User and Unsort use BaseEventModel itself.
        /// SortAnimal and Abortion have action entries above but no entry here.
        /// </summary>
        private static IDictionary<EventType, Func<JObject, BaseEventModel>> _eventModel = new Dictionary<EventType, Func<JObject, BaseEventModel>>
        {
            { EventType.Calving, (jsonObject) => jsonObject.ToObject<CalvingEventModel>() },
            { EventType.Breeding, (jsonObject) => jsonObject.ToObject<BreedingEventModel>() },
            { EventType.AutomaticNaturalBreeding, (jsonObject) => jsonObject.ToObject<BreedingAutomaticEventModel>() },
            { EventType.PositivePregnancyCheck, (jsonObject) => jsonObject.ToObject<PositivePregnancyCheckEventModel>() },
            { EventType.NegativePregnancyCheck, (jsonObject) => jsonObject.ToObject<NegativePregnancyCheckEventModel>() },
            { EventType.UncertainPregnancyCheck, (jsonObject) => jsonObject.ToObject<UncertainPregnancyCheckEventModel>() },
            { EventType.DryOff, (jsonObject) => jsonObject.ToObject<DryOffEventModel>() },
            { EventType.AbortionSameLactation, (jsonObject) => jsonObject.ToObject<AbortionSameLactationEventModel>() },
            { EventType.AbortionNewLactation, (jsonObject) => jsonObject.ToObject<AbortionNewLactationEventModel>() },
            { EventType.AssignRenrevelTag, (jsonObject) => jsonObject.ToObject<AssignRenrevelTagEventModel>() },
            { EventType.RemoveRenrevelTag, (jsonObject) => jsonObject.ToObject<RemoveRenrevelTagEventModel>() },
            { EventType.ChangeRenrevelTag, (jsonObject) => jsonObject.ToObject<ChangeRenrevelTagEventModel>() },
            { EventType.ChangeGroup, (jsonObject) => jsonObject.ToObject<ChangeGroupEventModel>() },
            { EventType.AssignRfIdTag, (jsonObject) => jsonObject.ToObject<AssignRfIdTagEventModel>() },
            { EventType.RemoveRfIdTag, (jsonObject) => jsonObject.ToObject<RemoveRfIdTagEventModel>() },
            { EventType.ChangeRfIdTag, (jsonObject) => jsonObject.ToObject<ChangeRfIdTagEventModel>() },
            { EventType.Culling, (jsonObject) => jsonObject.ToObject<CullingEventModel>() },
            { EventType.DoNotBreed, (jsonObject) => jsonObject.ToObject<DoNotBreedEventModel>() },
            { EventType.HerdEntry, (jsonObject) => jsonObject.ToObject<HerdEntryEventModel>() },
            { EventType.Birth, (jsonObject) => jsonObject.ToObject<BirthEventModel>() },
            {
                EventType.Distress, (jsonObject) =>
                {
                    // Distress is the one type that needs a step after deserializing:
                    // SetDisplayTexts is called on the new model before it is returned.
                    var eventModel = jsonObject.ToObject<DistressEventModel>();
                    eventModel.SetDisplayTexts();
                    return eventModel;
                }
            },
            { EventType.SystemHeat, (jsonObject) => jsonObject.ToObject<SystemHeatEventModel>() },
            { EventType.SystemHealth, (jsonObject) => jsonObject.ToObject<SystemHealthEventModel>() },
            { EventType.WeanedCalf, (jsonObject) => jsonObject.ToObject<WeanedCalfEventModel>() },
            { EventType.Weaning, (jsonObject) => jsonObject.ToObject<WeaningEventModel>() },
            { EventType.User, (jsonObject) => jsonObject.ToObject<BaseEventModel>() },
            { EventType.TagSwUpdate, (jsonObject) => jsonObject.ToObject<UpdateTagEventModel>() },
            { EventType.Unsort, (jsonObject) => jsonObject.ToObject<BaseEventModel>() },
            { EventType.StartFinishing, (jsonObject) => jsonObject.ToObject<NonLactationEventModel>() },
            { EventType.StartBackground, (jsonObject) => jsonObject.ToObject<NonLactationEventModel>() },
            { EventType.Weight, (jsonObject) => jsonObject.ToObject<WeightingEventModel>() },
            { EventType.Castration, (jsonObject) => jsonObject.ToObject<NonLactationEventModel>() },
            { EventType.General, (jsonObject) => jsonObject.ToObject<GeneralEventModel>() }
        };

        /// <summary>
        /// Runs on the thread pool via Task.Run. It filters the available events, merges the
        /// pregnancy checks into one entry, maps each event through GetEventActionModel and keeps
        /// only entries that got a non-empty name. Example: enabled and visible Positive and
        /// Negative pregnancy checks plus Calving give two actions, a pregnancy check and a
        /// calving.
        /// </summary>
        public static Task<List<EventActionModel>> GetAllowedEventAction(List<AvailableEventsModel> allowedEvents)
        {
            return Task.Run(() =>
            {
                // Reassigning the parameter to a new filtered list means the Remove calls below
                // never touch the caller's list.
                allowedEvents = allowedEvents.Where(e => e.IsEnabled && e.IsVisible).ToList();
                // The list elements are the caller's own objects, so the Type change on the first
                // pregnancy check below also changes that object as the caller sees it.
                var pregnancyChecks = allowedEvents.Where(e => e.Type == EventType.NegativePregnancyCheck ||
                                                               e.Type == EventType.UncertainPregnancyCheck ||
                                                               e.Type == EventType.PositivePregnancyCheck)
                                                   .ToList();
                if (pregnancyChecks.Count >= 1)
                {
                    //Change the type to only show one option for the preg checks; the view model type will be assigned in the next function
                    pregnancyChecks[0].Type = EventType.UncertainPregnancyCheck;

                    // Starts at 1 so the first pregnancy check, now retyped, stays as the single
                    // pregnancy entry and every other one is removed.
                    for (var i = 1; i < pregnancyChecks.Count; i++)
                    {
                        allowedEvents.Remove(pregnancyChecks[i]);
                    }
                }

                // An event whose type has no entry in _eventActionViewModel, or whose translation
                // comes back empty, fails this filter and does not appear in the result.
                return allowedEvents.Select(GetEventActionModel).Where(a => !string.IsNullOrEmpty(a.EventName)).ToList();
            });
        }

        /// <summary>
        /// Builds one action entry from the type-specific lambda plus the icon. If the type is
        /// unknown, the entry still carries AvailableEvents and IconName, but EventName and
        /// ViewModelType are left unset.
        /// </summary>
        public static EventActionModel GetEventActionModel(AvailableEventsModel availableEvents)
        {
            var eventAction = new EventActionModel { AvailableEvents = availableEvents };

            // Stays null when the lookup below fails, and the null-conditional call then skips the
            // lambda.
            Func<EventActionModel, string, EventActionModel> actionViewModel = null;

            var enumName = typeof(EventType).Name;
            // Forms the default translation key from the enum's type name and the value's name,
            // for example "EventType_DryOff" for EventType.DryOff.
            var nameTranslate = $"{enumName}_{availableEvents.Type}";
            if (!_eventActionViewModel.TryGetValue(availableEvents.Type, out actionViewModel))
            {
                Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak($"Missing available event type for {nameTranslate}");
            }

            // The lambda changes eventAction in place, so its return value is not needed here.
            actionViewModel?.Invoke(eventAction, nameTranslate);

            // The icon comes from the separate GetEventIcon switch, so a type can have an icon
            // without having an action mapping.
            eventAction.IconName = GetEventIcon(availableEvents.Type);

            return eventAction;
        }

        /// <summary>
        /// Chooses the model class from the JSON's "type" string and deserializes with the matching
        /// lambda. Returns null after logging when the type has no entry in _eventModel. The object
        /// must contain a "type" property: the indexer gives null for a missing key, and calling
        /// ToString on that throws.
        /// </summary>
        public static BaseEventModel ConvertToEventModel(JObject jsonObject)
        {
            var typeStr = jsonObject["type"].ToString();
            // The success result of the parse is not checked; whatever value the out parameter
            // holds is used as the lookup key.
            TextHelper.GetEnumFromString(typeStr, out EventType type);

            Func<JObject, BaseEventModel> eventModel;
            if (!_eventModel.TryGetValue(type, out eventModel))
            {
                Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak("Missing event model type: " + typeStr);
            }

            // eventModel is null only when the lookup failed, in which case the method returns
            // null instead of throwing.
            return eventModel?.Invoke(jsonObject);
        }

        /// <summary>
        /// Maps each event type to an icon name; related types share an icon, such as all Assign
        /// tag types to "tag_assign". Unknown types are logged and give an empty string, not the
        /// null that the other icon lookups in this class return.
        /// </summary>
        public static string GetEventIcon(EventType type)
        {
            switch (type)
            {
                case EventType.Calving:
                    return "calving";
                case EventType.Breeding:
                case EventType.AutomaticNaturalBreeding:
                    return "breeding";
                case EventType.PositivePregnancyCheck:
                case EventType.NegativePregnancyCheck:
                case EventType.UncertainPregnancyCheck:
                    return "preg_check";
                case EventType.DryOff:
                    return "dry_off";
                case EventType.AbortionSameLactation:
                case EventType.AbortionNewLactation:
                case EventType.Abortion:
                    return "abortion";
                case EventType.AssignRenrevelTag:
                case EventType.AssignRfIdTag:
                    return "tag_assign";
                case EventType.ChangeRenrevelTag:
                case EventType.ChangeRfIdTag:
                    return "tag_change";
                case EventType.RemoveRenrevelTag:
                case EventType.RemoveRfIdTag:
                    return "tag_remove";
                case EventType.ChangeGroup:
                    return "group";
                case EventType.SortAnimal:
                    return "sorting";
                case EventType.Culling:
                    return "culling";
                case EventType.DoNotBreed:
                    return "do_not_breed";
                case EventType.HerdEntry:
                    return "add_cow";
                case EventType.Birth:
                    return "birth";
                case EventType.Distress:
                    return "distress";
                case EventType.SystemHeat:
                    return "heat";
                case EventType.SystemHealth:
                    return "health";
                case EventType.Weaning:
                    return "weaning";
                case EventType.WeanedCalf:
                    return "weaned_calf";
                case EventType.TagSwUpdate:
                    return "tag_update";
                case EventType.Unsort:
                    return "unsort";
                case EventType.StartBackground:
                    return "start_background";
                case EventType.StartFinishing:
                    return "start_finishing";
                case EventType.Weight:
                    return "weight";
                case EventType.Castration:
                    return "castration";
                case EventType.General:
                    return "comment";
                default:
                    // Callers comparing the result against null will not catch this case, because
                    // it returns "".
                    Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak($"Missing event icon {type}");
                    return "";
            }
        }

        /// <summary>
        /// Every translation in this class goes through the shared TextSourceValueConverter
        /// instance.
        /// </summary>
        private static string GetTranslation(string key)
        {
            return TextSourceValueConverter.Instance.GetTranslation(key);
        }

        /// <summary>
        /// Single-event icon names keyed by EventsName instead of EventType; the names match those
        /// GetEventIcon uses for the matching types. Unmapped names are logged and give null.
        /// </summary>
        public static string GetIconName(EventsName eventName)
        {
            switch (eventName)
            {
                case EventsName.InseminationEvent:
                case EventsName.AutomaticNaturalBreedingEvent:
                    return "breeding";
                case EventsName.SystemHeatEvent:
                    return "heat";
                case EventsName.DistressEvent:
                    return "distress";
                case EventsName.CalvingEvent:
                    return "calving";
                case EventsName.SystemHealthEvent:
                    return "health";
                case EventsName.PregnancyCheckEvent:
                    return "preg_check";
                case EventsName.ChangeGroupEvent:
                    return "group";
                case EventsName.RenrevelTagReplacementEvent:
                case EventsName.TagReplacementEvent:
                    return "tag_change";
                case EventsName.AbortionEvent:
                    return "abortion";
                case EventsName.DryOffEvent:
                    return "dry_off";
                case EventsName.WeaningEvent:
                    return "weaning";
                case EventsName.TagSwUpdateEvent:
                    return "tag_update";
                case EventsName.GeneralEvent:
                    return "comment";
                default:
                    Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak($"Missing Event Name Icon {eventName}");
                    return null;
            }
        }

        /// <summary>
        /// Multi-event variant of GetIconName: most cases append "_multi" to the single icon name
        /// and cover the same set of names, and unmapped names likewise give null after logging.
        /// </summary>
        public static string GetMultiIconName(EventsName eventName)
        {
            switch (eventName)
            {
                case EventsName.InseminationEvent:
                case EventsName.AutomaticNaturalBreedingEvent:
                    return "breeding_multi";
                case EventsName.SystemHeatEvent:
                    return "heat_multi";
                case EventsName.DistressEvent:
                    return "distress_multi";
                case EventsName.CalvingEvent:
                    return "calving_multi";
                case EventsName.SystemHealthEvent:
                    return "health_multi";
                case EventsName.PregnancyCheckEvent:
                    return "preg_check_multi";
                case EventsName.ChangeGroupEvent:
                    return "group_multi";
                case EventsName.RenrevelTagReplacementEvent:
                    return "tag_change_multi";
                case EventsName.TagReplacementEvent:
                    return "tag_change_multi";
                case EventsName.AbortionEvent:
                    return "abortion_multi";
                case EventsName.DryOffEvent:
                    return "dry_off_multi";
                case EventsName.WeaningEvent:
                    // WeaningEvent returns the same name here as in GetIconName, with no "_multi"
                    // suffix.
                    return "weaning";
                case EventsName.TagSwUpdateEvent:
                    return "tag_update_multi";
                case EventsName.GeneralEvent:
                    return "comment_multi";
                default:
                    Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak($"Missing Event Name Icon {eventName}");
                    return null;
            }
        }

        /// <summary>
        /// Compares the user's language code with each entry of the pound-language list without
        /// regard to case, by lower-casing both sides. UserLanguageCode must be non-null, since
        /// ToLower is called on it for each entry compared.
        /// </summary>
        public static bool IsLbsWeight()
        {
            var language = AppServices.GetIocDependcy<ILocalizationService>().UserLanguageCode;
            return AppConsts.Conversion.PoundLanguages.Any(l => l.ToLower().Equals(language.ToLower()));
        }

        /// <summary>
        /// Formats one of two stored weights for display, with the unit chosen by IsLbsWeight.
        /// Gives "" only when both are null. If the chosen value is null it shows as 0: for kg 50,
        /// lbs null and a pound language, the result is "0 Lbs".
        /// </summary>
        public static string GetWeightEventSetting(double? kg, double? lbs)
        {
            string weight = "";
            if (kg != null || lbs != null)
            {
                if (IsLbsWeight())
                {
                    // The number uses the default double-to-string formatting for the current
                    // culture, with no rounding here.
                    weight = $"{lbs ?? 0} {"Lbs"}";
                }
                else
                {
                    weight = $"{kg ?? 0} {"Kg"}";
                }
            }

            return weight;
        }

        /// <summary>
        /// Reads the input as being in the user's unit and returns both units, rounded to two
        /// decimals for the derived one. In pound mode 10 gives lbs 10 and kg Math.Round(10 /
        /// 2.204619884490967, 2) = 4.54. Otherwise 10 gives kg 10 and lbs 22.05. A null input gives
        /// (0, 0).
        /// </summary>
        public static (double kg, double lbs) WeightByRegion(double? weight)
        {
            double _lbs = 0, _kg = 0;
            // The local is named kg but holds the raw input in whichever unit applies; the
            // branches below decide which tuple slot it fills.
            double kg = weight ?? 0;

            if (weight != null)
            {
                if (IsLbsWeight())
                {
                    _lbs = kg;
                    // Only the derived value is rounded; the value passed in is kept as given.
                    _kg = Math.Round((kg / 2.204619884490967), 2);
                }
                else
                {
                    _lbs = Math.Round((kg * 2.204619884490967), 2);
                    _kg = kg;
                }
            }

            return (_kg, _lbs);
        }

        /// <summary>
        /// Icon names for group routine events. Unmapped values are logged and give null.
        /// </summary>
        public static string GetGroupRoutineEventIconName(GroupRoutineEventType eventType)
        {
            switch (eventType)
            {
                case GroupRoutineEventType.Milking:
                    return "milking";
                case GroupRoutineEventType.LockUpTime:
                    return "lock_up_time";
                case GroupRoutineEventType.Cooling:
                    return "cooling";
                case GroupRoutineEventType.FeedPushUp:
                    return "feed_pushup";
                case GroupRoutineEventType.DeliverFreshFood:
                    return "deliver_fresh_food";
                case GroupRoutineEventType.OutToPasture:
                    return "out_to_pasture";
                case GroupRoutineEventType.BackFromPasture:
                    return "back_from_pasture";
                case GroupRoutineEventType.Note:
                    return "note";
                default:
                    Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak($"Missing Event Type Icon {eventType}");
                    return null;
            }
        }

        /// <summary>
        /// Multi variant of GetGroupRoutineEventIconName: each case is the single name plus
        /// "_multi", and unmapped values give null after logging.
        /// </summary>
        public static string GetMultiGroupRoutineEventIconName(GroupRoutineEventType eventType)
        {
            switch (eventType)
            {
                case GroupRoutineEventType.Milking:
                    return "milking_multi";
                case GroupRoutineEventType.LockUpTime:
                    return "lock_up_time_multi";
                case GroupRoutineEventType.Cooling:
                    return "cooling_multi";
                case GroupRoutineEventType.FeedPushUp:
                    return "feed_pushup_multi";
                case GroupRoutineEventType.DeliverFreshFood:
                    return "deliver_fresh_food_multi";
                case GroupRoutineEventType.OutToPasture:
                    return "out_to_pasture_multi";
                case GroupRoutineEventType.BackFromPasture:
                    return "back_from_pasture_multi";
                case GroupRoutineEventType.Note:
                    return "note_multi";
                default:
                    Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak($"Missing Event Type Icon {eventType}");
                    return null;
            }
        }

        /// <summary>
        /// Picks an offset from normalizedScale by the band that scale falls in. For scale up to 4
        /// it returns normalizedScale unchanged. Up to 25 it subtracts 0.6, so scale 10 with
        /// normalizedScale 1.0 gives 0.4. Up to 60 it subtracts 0.5. Any scale above 60 gives 0.
        /// </summary>
        public static double GetScale(float scale, float normalizedScale)
        {
            double modifier = 0;
            if (scale <= 4)
            {
                modifier = normalizedScale;
            }
            else if (scale <= 25)
            {
                modifier = normalizedScale - 0.6;
            }
            else if (scale <= 60)
            {
                modifier = normalizedScale - 0.5;
            }

            // The float normalizedScale is widened to double before the subtraction, so the result
            // is a double.
            return modifier;
        }

        /// <summary>
        /// Rounds minutes by the last digit. Values ending in 0 or 5 are kept. A last digit of 6 to
        /// 9 rounds up to the next multiple of 10, and 1 to 4 rounds down to the lower multiple of
        /// 10. Examples: 25 stays 25, 27 becomes 30, 23 becomes 20.
        /// </summary>
        public static int MinuteCalculation(int minutes)
        {
            // For negative input the C# remainder is negative or zero, so neither up-rounding
            // branch applies and the last line subtracts it, moving the value toward zero: -3
            // gives 0 and -7 also gives 0.
            var mod = minutes % 10;
            if (mod == 5 || mod == 0)
            {
                return minutes;
            }
            else if (mod >= 5)
            {
                // Adds the distance to the next ten: for 38, mod is 8 and 38 + 2 = 40.
                return (minutes + (10 - mod));
            }

            // Reached for last digits 1 to 4 and for negative input; it drops the remainder, so 14
            // becomes 10 and not 15.
            return (minutes - mod);
        }
    }
}
