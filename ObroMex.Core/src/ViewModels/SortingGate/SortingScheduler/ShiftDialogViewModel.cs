/*
 * Shows the sorting tasks of one scheduler shift cell as a dialog and sends the user on from it.
 * The creator passes the shift's scheduler task models and a function that turns a group id into a
 * name. It then sets the shift properties and GroupedTasks before calling Initialize, which fills
 * each grouped task's name, color, icon and id-list text from the matching scheduler model.
 * Choosing a task, or the new-task action, sets NeedToCloseDialog and navigates to an editor view
 * model that depends on the task type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using ObroMex.Core.Constants;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.ViewModels.SortingGate.SortingTask;

using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels.SortingGate.SortingScheduler
{
    public class ShiftDialogViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        /// <summary>
        /// Maps a group id to a display name; it is used only to build the group list text in
        /// GetStringFromIdList.
        /// </summary>
        private readonly Func<int, string> _getGroupNameFunc;
        private bool _needToCloseDialog;

        ObservableCollection<SortingTaskModel> _groupedTasks;
        /// <summary>
        /// Keyed by the scheduler task id as a string, so every lookup converts
        /// SortingTaskModel.TaskId with ToString first.
        /// </summary>
        public Dictionary<string, SchedulerTaskModel> SchedulerModels { get; set; }

        public int ShiftId { get; set; }
        public bool IsPastShift { get; set; }
        public DateTime ShiftDate { get; set; }
        public DateTime CurrentDate { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, not only when the value changes,
        /// so the view is told to close each time a command sets this to true.
        /// </summary>
        public bool NeedToCloseDialog
        {
            get { return _needToCloseDialog; }
            set
            {
                _needToCloseDialog = value;
                RaisePropertyChanged(() => NeedToCloseDialog);
            }
        }

        public ObservableCollection<SortingTaskModel> GroupedTasks
        {
            get { return _groupedTasks; }
            set
            {
                _groupedTasks = value;
                RaisePropertyChanged(() => GroupedTasks);
            }
        }

        bool _isNewTaskAvailable;
        public bool IsNewTaskAvailable
        {
            get => _isNewTaskAvailable;
            set => SetProperty(ref _isNewTaskAvailable, value);
        }

        ICommand _newTaskCommand;
        public ICommand NewTaskCommand => _newTaskCommand ??
            (_newTaskCommand = new MvxAsyncCommand(async () =>
                {
                    // Set before navigation is awaited so the view is told to close the dialog
                    // first; Title holds the shift name and becomes the new task's shift title.
                    NeedToCloseDialog = true;
                    var newSchedulerTask = SchedulerHelper.CreateNewSchedulerTask(ShiftId, ShiftDate, Title, CurrentDate);
                    await AppServices.NavigationService.NavigateToView<SchedulerTaskModel>(
                        typeof(NewSortingTaskViewModel), newSchedulerTask);
                }));

        ICommand _selectedActionCommand;
        public ICommand SelectedActionCommand => _selectedActionCommand ??
            (_selectedActionCommand = new MvxAsyncCommand<SortingTaskModel>(OnSelectedActionCommand));

        public ShiftDialogViewModel(IEnumerable<SchedulerTaskModel> schedulerTaskList, Func<int, string> getGroupNameFunc)
        {
            _getGroupNameFunc = getGroupNameFunc;
            // ToDictionary throws if two scheduler models share an id.
            SchedulerModels = schedulerTaskList.ToDictionary(key => key.Id.ToString(), value => value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Every grouped task must have a matching id in SchedulerModels or the indexer throws;
            // GroupedTasks must also be assigned before this call.
            foreach (var task in GroupedTasks)
            {
                var schedulerTask = SchedulerModels[task.TaskId.ToString()];
                var taskName = ResolveTaskName(task, schedulerTask);

                task.TaskName = taskName;
                task.TintColor = schedulerTask.TintColor;
                task.IconName = schedulerTask.IconName;

                GetStringFromIdList(task);
            }

            // New tasks can be added only for shifts that are not past, and only by users who are
            // not view-only.
            IsNewTaskAvailable = !IsPastShift && !IsViewOnlyUser;
        }

        private string ResolveTaskName(SortingTaskModel sortingTask, SchedulerTaskModel schedulerTask)
        {
            // Animals and Groups tasks that are not quick sort show the sorting task's Comment as
            // their name; every other case shows the scheduler model's TaskName.
            if ((sortingTask.Type == SchedulerTaskType.Animals ||
                sortingTask.Type == SchedulerTaskType.Groups) && !schedulerTask.Meta.QuickSort)
            {
                return sortingTask.Comment;
            }

            return schedulerTask.TaskName;
        }

        private async Task OnSelectedActionCommand(SortingTaskModel sortingTask)
        {
            // A null task maps to the key "0", which returns early unless a scheduler model has id
            // 0.
            var schedulerTaskId = (sortingTask?.TaskId ?? 0).ToString();

            if (IsViewOnlyUser || !SchedulerModels.ContainsKey(schedulerTaskId))
            {
                return;
            }

            var schedulerTask = SchedulerModels[schedulerTaskId];
            NeedToCloseDialog = true;
            // The scheduler model itself is passed to the next view, so the shift title and past
            // flag are stamped on it first.
            schedulerTask.ShiftTitle = Title;
            schedulerTask.IsPastShift = IsPastShift;

            Type viewModelType = null;
            // Report, UnidentifiedAnimals and Groups each map to one view model and Animals to one
            // of two; any other type is only logged and leaves viewModelType null, so no
            // navigation happens.
            switch (schedulerTask.Type)
            {
                case SchedulerTaskType.Animals:
                    // If QuickSort Flag, then sorting by QuickSort
                    viewModelType = schedulerTask.Meta.QuickSort ? typeof(QuickSortSortingTaskViewModel) :
                            typeof(AnimalsSortingTaskViewModel);

                    break;
                case SchedulerTaskType.Report:
                    viewModelType = typeof(ReportSortingTaskViewModel);
                    break;
                case SchedulerTaskType.UnidentifiedAnimals:
                    viewModelType = typeof(UnidentifiedAnimalsSortingTaskViewModel);
                    break;
                case SchedulerTaskType.Groups:
                    viewModelType = typeof(GroupsSortingTaskViewModel);
                    break;
                default:
                    AppServices.LogService.LogInfoAndBreak($"Missing SchedulerTask Type Navigation {schedulerTask?.Type}");
                    break;
            }

            if (viewModelType != null)
            {
                await AppServices.NavigationService.NavigateToView(viewModelType, schedulerTask);
            }
        }

        private void GetStringFromIdList(SortingTaskModel task)
        {
            // Fills AnimalsAsString and a localized Subtitle. Groups and Report list group names
            // looked up from their ids, and string.Join renders a null name as empty; task.Groups
            // must be non-null here. Animals and UnidentifiedAnimals join the animal strings and
            // treat a null list as empty.
            switch (task.Type)
            {
                case SchedulerTaskType.Groups:
                case SchedulerTaskType.Report:
                    var groucps = task.Groups.Select(_getGroupNameFunc);
                    task.AnimalsAsString = string.Join(", ", groucps);
                    task.Subtitle = TextSource["SortingTask_Groups"];
                    return;
                case SchedulerTaskType.Animals:
                case SchedulerTaskType.UnidentifiedAnimals:
                    task.AnimalsAsString = string.Join(", ", task.Animals ?? new List<string>());
                    task.Subtitle = TextSource["SortingTask_Animals"];
                    return;
            }

            // Reached only for types the switch does not handle; those tasks keep their previous
            // text.
            AppServices.LogService.LogInfoAndBreak($"Missing SchedulerTask Type String From Id List {task?.Type}");
        }
    }
}
