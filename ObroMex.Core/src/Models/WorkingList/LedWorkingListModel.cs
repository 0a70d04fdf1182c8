/*
 * Bindable model of one LED working-list task, built either empty for a new task or from an API
 * model. The API constructor copies the shared schedule fields, then checks the runtime subtype of
 * the API model. It fills either the group-based fields (weekdays, groups, report, quick filter)
 * or the animal-based fields (animals, repeat days, start date, name), and the other kind keeps
 * its defaults. Each property raises a change notification through SetProperty, and some setters
 * also notify the display properties that depend on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Led;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.WorkingList.ApiModels;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.WorkingList
{
    public class LedWorkingListModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Only this constructor creates empty Groups and Animals lists; the API constructor may
        /// leave them null.
        /// </summary>
        public LedWorkingListModel()
        {
            Groups = new List<GroupItem>();
            Animals = new List<AnimalItem>();
        }

        /// <summary>
        /// apiModel must not be null; the shared fields are copied before the subtype is examined.
        /// </summary>
        public LedWorkingListModel(LedWorkingListApiModel apiModel)
        {
            Duration = apiModel.Duration;
            Id = apiModel.Id;
            IsEditable = apiModel.IsEditable;
            IsSuspendable = apiModel.IsSuspendable;
            IsDeleteable = apiModel.IsDeletable;
            IsActive = apiModel.IsEnabled;
            BlinkType = apiModel.BlinkRate;
            StartTime = apiModel.StartTime;
            TaskType = apiModel.Type;
            EndTime = apiModel.EndTime;

            // An API model of neither subtype gets only the shared fields, so Days, Groups and
            // Animals stay null.
            switch (apiModel)
            {
                case LedWorkingListApiByGroupsModel groupsModel:
                    Days = groupsModel.WeekDays;
                    // Each API group becomes a new GroupItem with its id and name; null API groups
                    // leave Groups null.
                    Groups = groupsModel.Groups?.Select(grp => new GroupItem {Id = grp.Id, Name = grp.Name}).ToList();
                    ReportId = groupsModel.ReportId;
                    // A missing quick-filter flag reads as false.
                    QuickFilterValue = groupsModel.IsQuickFilter ?? false;
                    break;
                case LedWorkingListApiByAnimalsModel animalsModel:
                    // Each API animal becomes an AnimalItem whose EntityId is the API id; null API
                    // animals leave Animals null.
                    Animals = animalsModel.Animals?.Select(anml => new AnimalItem
                    {
                        EntityId = anml.Id, AnimalName = anml.AnimalName, AnimalId = anml.AnimalName
                    }).ToList();
                    // Missing repeat days become 0.
                    RepeatDays = animalsModel.RepeatDays ?? 0;
                    StartDate = animalsModel.StartDate;
                    AnimalTaskName = animalsModel.Name;
                    break;
            }
        }
        
        public int? Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Hours
        {
            get => _hours;
            set => SetProperty(ref _hours, value);
        }

        public string DisplayUnitsOfTime
        {
            get => _displayUnitsOfTime;
            set => SetProperty(ref _displayUnitsOfTime, value);
        }

        public string DisplayAnimalCollections
        {
            get => _displayAnimalCollections;
            set => SetProperty(ref _displayAnimalCollections, value);
        }

        public string ReportName
        {
            get => _reportName;
            set
            {
                SetProperty(ref _reportName, value);
                // Also notifies Name, so views bound to Name re-read it after the report name
                // changes.
                RaisePropertyChanged(() => Name);
            }
        }

        public BlinkType BlinkType
        {
            get => _blinkType;
            set => SetProperty(ref _blinkType, value);
        }

        public TimeSpan? StartTime
        {
            get => _startTime;
            set => SetProperty(ref _startTime, value);
        }

        public TimeSpan? EndTime
        {
            get => _endTime;
            set => SetProperty(ref _endTime, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        public bool IsSuspendable
        {
            get => _isSuspendable;
            set => SetProperty(ref _isSuspendable, value);
        }

        public bool IsDeleteable
        {
            get => _isDeleteable;
            set => SetProperty(ref _isDeleteable, value);
        }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                SetProperty(ref _isActive, value);
                // RowColor is computed from IsActive and has no setter of its own, so this setter
                // must raise its change.
                RaisePropertyChanged(() => RowColor);
            }
        }
        /// <summary>
        /// Active rows get the blue colour string and inactive rows the grey one; bindings see this
        /// as a hex colour.
        /// </summary>
        public string RowColor => IsActive ? "#1999D6" : "#9b9b9b";
        
        public List<int> Days
        {
            get => _days;
            set => SetProperty(ref _days, value);
        }

        public List<GroupItem> Groups
        {
            get => _groups;
            set => SetProperty(ref _groups, value);
        }

        public int ReportId
        {
            get => _reportId;
            set => SetProperty(ref _reportId, value);
        }

        /// <summary>
        /// The API constructor sets only QuickFilterValue, never this object.
        /// </summary>
        public QuickFilter QuickFilter
        {
            get => _quickFilter;
            set => SetProperty(ref _quickFilter, value);
        }

        public bool QuickFilterValue
        {
            get => _quickFilterValue;
            set => SetProperty(ref _quickFilterValue, value);
        }

        public int RepeatDays
        {
            get => _repeatDays;
            set => SetProperty(ref _repeatDays, value);
        }

        public List<AnimalItem> Animals
        {
            get => _animals;
            set => SetProperty(ref _animals, value);
        }

        public DateTime StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        public string DisplayAnimalCollectionLabel
        {
            get => _displayAnimalCollectionLabel;
            set => SetProperty(ref _displayAnimalCollectionLabel, value);
        }

        public LedTaskType TaskType
        {
            get => _taskType;
            set => SetProperty(ref _taskType, value);
        }

        public int Duration
        {
            get => _duration;
            set => SetProperty(ref _duration, value);
        }

        public string AnimalTaskName
        {
            get => _animalTaskName;
            set => SetProperty(ref _animalTaskName, value);
        }
        
        /// <summary>
        /// Backing fields for the properties above; write to them only through the setters, or no
        /// change notification is raised.
        /// </summary>
        private int? _id;
        private string _name;
        private string _hours;
        private string _displayUnitsOfTime;
        private string _displayAnimalCollections;
        private string _reportName;
        private BlinkType _blinkType;
        private TimeSpan? _startTime;
        private TimeSpan? _endTime;
        private bool _isEditable;
        private bool _isSuspendable;
        private bool _isDeleteable;
        private bool _isActive;
        private List<int> _days;
        private List<GroupItem> _groups;
        private int _reportId;
        private QuickFilter _quickFilter;
        private bool _quickFilterValue;
        private int _repeatDays;
        private List<AnimalItem> _animals;
        private DateTime _startDate;
        private string _displayAnimalCollectionLabel;
        private LedTaskType _taskType;
        private int _duration;
        private string _animalTaskName;
    }
}
