/*
 * Wraps a GroupRoutineEvent for display. The constructor works out an icon name, a localized title
 * followed by the start time, and a comma-separated list of group names, all once. The display
 * properties raise change notifications but are not recomputed if the wrapped event changes later.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Group;
using MvvmCross.ViewModels;
using System;
using System.Linq;

namespace ObroMex.Core.Models.GroupEvents.Wrappers
{
    public class GroupRutineEventWrapper : MvxNotifyPropertyChanged
    {

        public GroupRutineEventWrapper(GroupRoutineEvent groupRoutine)
        {
            // Resolved from the IoC container, which must be set up before any wrapper is built.
            ILocalizationService localService = AppServices.GetIocDependcy<ILocalizationService>();

            GroupRoutine = groupRoutine;
            IconName = EventsHelper.GetGroupRoutineEventIconName(GroupRoutine.EventType);
            // Adds the span to DateTime's zero value to format it as a clock time, e.g. 7h30m
            // gives 07:30. A span of a day or more wraps, e.g. 25h gives 01:00, since only hours
            // and minutes are shown.
            var eventTime = default(DateTime).Add(GroupRoutine.StartTime).ToString("HH:mm");
            // The resource key is built from the enum type name and the event value, and the
            // formatted time is appended after a space.
            DisplayTitle = localService.TextSource[$"Enums_{nameof(Enums.GroupRoutineEventType)}_{GroupRoutine.EventType}"] + " " + eventTime;

            if (GroupRoutine.Groups.IsNotNullOrEmpty())
            {
                DisplayGroups = string.Join(", ", GroupRoutine.Groups.Select(g => g.Name));
            }
            else
            {
                // A null or empty group list is shown as the localized AllGroups text.
                DisplayGroups = localService.TextSource["AllGroups"];
            }
            
        }

        public GroupRoutineEvent GroupRoutine { get; private set; }


        private string _iconName;
        public string IconName
        {
            get
            {
                return _iconName;
            }
            set
            {
                SetProperty(ref _iconName, value);
            }
        }

        private string _displayTitle;
        public string DisplayTitle
        {
            get
            {
                return _displayTitle;
            }
            set
            {
                SetProperty(ref _displayTitle, value);
            }
        }

        private string _displayGroups;
        public string DisplayGroups
        {
            get
            {
                return _displayGroups;
            }
            set
            {
                SetProperty(ref _displayGroups, value);
            }
        }




    }
}
