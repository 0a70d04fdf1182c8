/*
 * Lists Led tasks from the data service as wrapped items. This class builds each item's display
 * strings, and the items' toggle, select and remove callbacks lead back into it. Initialize loads
 * the day texts and the metadata in parallel and then fetches. The metadata is read when building
 * group items and is handed to the create view for new and edited tasks. Toggling, deleting and
 * refreshing each end by fetching again, which replaces WorkingLists with a new collection and
 * recomputes IsListEmpty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Led;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.ApiModels;
using ObroMex.Core.Models.WorkingList.Wrappers;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Core.ViewModels.WorkingList.Interfaces;

using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.WorkingList
{
	public class LedWorkingListViewModel : BaseViewModel<InitParams>, IWorkingListViewModel
    {
        #region Variables

        /// <summary>
        /// Set only after Initialize has fetched once, so ViewAppeared does not fetch a second time
        /// on first display.
        /// </summary>
        private bool _viewInitialized = false;
		/// <summary>
		/// Maps weekday numbers 1 to 7 to their short day texts; filled by InitDaysText and read by
		/// CreateItem.
		/// </summary>
		private Dictionary<int, string> _daysText;
		/// <summary>
		/// Loaded in Initialize, read when CreateItem builds group items, and passed to the create
		/// view.
		/// </summary>
		private LedWorkingListMetadata _metadata;

		private bool _isRefreshing;
		private ObservableCollection<LedWorkingListItemWrapper<LedWorkingListModel>> _workingLists;
		private DeleteDialogViewModel _deleteDialogViewModel;
		private bool _isListEmpty;

		private ICommand _newWorkingListCommand;
		private ICommand _refreshCommand;
	    #endregion

        #region Properties

        public bool IsRefreshing
		{
			get { return _isRefreshing; }
			set
			{
				_isRefreshing = value;
				RaisePropertyChanged(() => IsRefreshing);
			}
		}
		public ObservableCollection<LedWorkingListItemWrapper<LedWorkingListModel>> WorkingLists
		{
			get { return _workingLists; }
			set { SetProperty(ref _workingLists, value); }
		}
		public DeleteDialogViewModel DeleteDialogViewModel
		{
			get { return _deleteDialogViewModel; }
			set { SetProperty(ref _deleteDialogViewModel, value); }
		}
		public string ViewTitle
		{
			get;
			private set;
		}
		public bool IsListEmpty
		{
			get { return _isListEmpty; }
			set
			{
				SetProperty(ref _isListEmpty, value);
				// ShowAddNewTaskButton is computed from IsListEmpty, so its change is raised here
				// as well.
				RaisePropertyChanged(() => ShowAddNewTaskButton);
			}
		}
		public bool ShowAddNewTaskButton
		{
			get { return !IsListEmpty && !IsViewOnlyUser; }
		}

		#endregion

		#region Commands

		public ICommand NewWorkingListCommand
		{
			get => _newWorkingListCommand ?? (_newWorkingListCommand = new MvxAsyncCommand(OnNewWorkingList));
		}

		public ICommand RefreshCommand
        {
			get => _refreshCommand ?? (_refreshCommand = new MvxAsyncCommand(OnRefresh));
		}

		#endregion

		#region MvxViewModel
		/// <summary>
		/// Being async void, no caller can await this, so a failure of the refetch is caught and
		/// logged here.
		/// </summary>
		public override async void ViewAppeared()
	    {
	        base.ViewAppeared();

	        // Initialize has already fetched, so the list is only refetched on later appearances.
	        if (_viewInitialized)
	        {
	            try
	            {
	                await FetchWorkingLists();
	            }
	            catch (Exception e)
	            {
	                AppServices.LogService.HandleException(e);
	            }
	        }
        }
		public override async Task Initialize()
		{
			await base.Initialize();

			// Reset to false by the finally block of FetchWorkingLists once the first fetch ends.
			IsLoading = true;

			ViewTitle = TextSource["LedWorkingList_Title"];

			_metadata =  new LedWorkingListMetadata();
		    var initTextsTask = InitDaysText();
            var metadataTask = _metadata.InitMetadata(AppServices);

			// Day texts and metadata must both be ready before fetching, since CreateItem reads
			// _daysText and _metadata.Reports.
			await Task.WhenAll(initTextsTask, metadataTask);

            await FetchWorkingLists();
			_viewInitialized = true;
		}
        private async Task InitDaysText()
		{
			await Task.Run(() =>
			{
				_daysText = new Dictionary<int, string>();
				// Keys run from 1 to 7, so weekday values from the API must lie in that range or
				// the lookup in CreateItem throws.
				for (var i = 0; i < 7; i++)
				{
					_daysText.Add(i + 1, TextSource[$"DayOfWeek_Short_Day{i + 1}"]);
				}
			});
		}
		#endregion

		#region Methods

		/// <summary>
		/// Sends the item's current IsActive to the service; on success the whole list is fetched
		/// again, and on an error response the list is left as it is.
		/// </summary>
		private async Task OnToggle(LedWorkingListModel workingList) 
		{
			IsLoading = true;

			try
			{
				var toggleModel = new LedTaskEnabledModel()
				{
					IsEnabled = workingList.IsActive
				};

                // A task with no Id is sent with id 0.
                var resultResponse = await AppServices.DataService.ToggleLedTaskEnabled(workingList.Id.GetValueOrDefault(), toggleModel);
                if (!resultResponse.HasError)
				{
					await FetchWorkingLists();
				}
			}
			finally
			{
				IsLoading = false;
			}
		}
		private async Task OnNewWorkingList()
		{
			var initParams = new LedWorkingListCreateParams
			{
				LedModel = null,
				Metadata = _metadata
			};
			await AppServices.NavigationService.NavigateToView<LedWorkingListCreateViewModel, LedWorkingListCreateParams>(initParams);
		}
		private async Task FetchWorkingLists() 
		{
			try
			{
				IsLoading = true;

				var resultResponse = await AppServices.DataService.GetLedTasks();
                // Anything but a success with data gives an empty collection, so the view shows
                // its empty state rather than stale items.
                if (resultResponse.SucessWithData)
                {
                    var ledTasks = await resultResponse.Data.GetLedWorkingListAsync();

                    WorkingLists = new ObservableCollection<LedWorkingListItemWrapper<LedWorkingListModel>>(ledTasks.Select(CreateItem));
                }
                else
				{
					WorkingLists = new ObservableCollection<LedWorkingListItemWrapper<LedWorkingListModel>>();
				}
			}
			finally
			{
				// Runs even when the fetch throws; the exception still reaches the caller.
				IsListEmpty = WorkingLists == null || !WorkingLists.Any();
				IsLoading = false;
			}
		}
		private LedWorkingListItemWrapper<LedWorkingListModel> CreateItem(LedWorkingListApiModel workingList)
		{
			var ledTask = new LedWorkingListModel(workingList);
			var days = new List<string>();

			// Group tasks get a report-based name and weekday text, and animal tasks get a start
			// date and repeat text; any other subtype goes through neither branch.
			if (workingList is LedWorkingListApiByGroupsModel apiLedTaskGroup)
			{
				GenerateLedTaskItemForGroups(ledTask);

				// All seven days collapse into the every-day text; otherwise, for example, days 1
				// and 3 give the short texts of those two days joined by a comma without a space.
				if (apiLedTaskGroup.WeekDays.Count == 7)
				{
					ledTask.DisplayUnitsOfTime = TextSource["LedTask_EveryDay"];
				}
				else
				{
					foreach (var day in apiLedTaskGroup.WeekDays)
					{
						days.Add(_daysText[day]);
					}

					ledTask.DisplayUnitsOfTime = string.Join(",", days);
				}

				ledTask.DisplayAnimalCollectionLabel = TextSource["Led_Group"];
			}
			else if (workingList is LedWorkingListApiByAnimalsModel)
			{
				GenerateLedTaskItemForAnimals(ledTask);
				ledTask.DisplayAnimalCollectionLabel = TextSource["Led_Animals"];
			}

			bool isToggleVisible = ledTask.IsSuspendable && !IsViewOnlyUser;
			// Delete is shown only for tasks that cannot be edited, and neither control is shown
			// to view-only users.
			bool isDeleteVisible = ledTask.IsDeleteable && !ledTask.IsEditable && !IsViewOnlyUser;

			var newWorkingItem = new LedWorkingListItemWrapper<LedWorkingListModel>(ledTask, OnToggle, OnWorkingListSelected, OnRemove)
			{
				IsToggleVisible = isToggleVisible,
				IsDeleteItemVisibleInListItem = isDeleteVisible
			};

			return newWorkingItem;
		}
        
		private void GenerateLedTaskItemForAnimals(LedWorkingListModel ledTask)
        {
			var animalRepeatDaysText = string.Empty;
			if (ledTask.RepeatDays > 0)
			{
				animalRepeatDaysText = $"{ledTask.RepeatDays} {TextSource["General_Days"]}";
			}

			// With RepeatDays 0 the text is just the start label and the date in dd/MM/yyyy; with
			// 3 it gets "| <repeats label>: 3 <days label>" appended. Trim drops the trailing
			// space left when the repeat part is empty.
			var repeatsForText = ledTask.RepeatDays == 0 ? string.Empty : $"| {TextSource["LedTask_RepeatsFor"]}: {animalRepeatDaysText}";
			ledTask.DisplayUnitsOfTime = $"{TextSource["LedTask_StartAt"]}: {ledTask.StartDate:dd/MM/yyyy} {repeatsForText}".Trim();
			if (ledTask.Animals != null && ledTask.Animals.Any())
            {
				ledTask.DisplayAnimalCollections = string.Join(",", ledTask.Animals.Select(g => g.AnimalName));
			}

			// Animal tasks take their name from AnimalTaskName.
			var taskName = ledTask.AnimalTaskName;
			SetTaskHours(ledTask);

			ledTask.Name = taskName;
		}
		private void GenerateLedTaskItemForGroups(LedWorkingListModel ledTask)
		{
			// Matches the task's ReportId against the reports loaded into _metadata; with no
			// match, ReportName and QuickFilter are not set here.
			var report = _metadata.Reports.FirstOrDefault(rpt => rpt.Id == ledTask.ReportId);
			if (report != null)
			{
				ledTask.ReportName = TextSource[report.Name];
				if (report.QuickFilter != null)
				{
					ledTask.QuickFilter = new QuickFilter
					{
						Code = report.QuickFilter.Code,
						DefaultValue = report.QuickFilter.DefaultValue
					};
				}
			}

			if (ledTask.Groups != null && ledTask.Groups.Any())
			{
				ledTask.DisplayAnimalCollections = string.Join(", ", ledTask.Groups.Select(g => g.Name));
			}
			else
			{
				// With no groups, the all-groups text is shown instead of a list of names.
				ledTask.DisplayAnimalCollections = TextSource["LedTask_AllGroups"];
			}
			
			// Uses the quick filter's code as the text key when QuickFilterValue is set and a
			// filter exists; otherwise it uses the report name found above.
			var taskName = ledTask.QuickFilterValue && ledTask.QuickFilter.IsNotNull() ? TextSource[ledTask.QuickFilter.Code] : ledTask.ReportName;
			SetTaskHours(ledTask);

			ledTask.Name = taskName;
		}

        private void SetTaskHours(LedWorkingListModel ledTask)
        {
			// A missing time leaves its side empty, so a start of 08:30 alone gives "08:30-", and
			// neither time gives "-".
			string taskStartTime = !ledTask.StartTime.HasValue ? string.Empty : ledTask.StartTime.Value.ToString(@"hh\:mm");
			string taskEndTime = !ledTask.EndTime.HasValue ? string.Empty : ledTask.EndTime.Value.ToString(@"hh\:mm");

			ledTask.Hours = $"{taskStartTime}-{taskEndTime}";
		}

        private async Task OnWorkingListSelected(LedWorkingListModel workingList)
		{
			// Selecting a non-editable task does nothing.
			if (workingList.IsEditable)
			{
				var initParams = new LedWorkingListCreateParams
				{
					LedModel = workingList,
					Metadata = _metadata
				};
				await AppServices.NavigationService.NavigateToView<LedWorkingListCreateViewModel, LedWorkingListCreateParams>(initParams);
			}
		}

		private async Task OnRefresh() 
		{
			try
			{
				await FetchWorkingLists();
			}
			finally
			{
				// Cleared even if the fetch fails, so the refresh indicator stops.
				IsRefreshing = false;
			}
		}
		private void OnRemove(LedWorkingListModel vm)
		{
			// Items without an Id get no dialog. Setting DeleteDialogViewModel publishes the
			// dialog, which receives DeleteLedTask as its callback along with the task id.
			if (vm.Id.HasValue)
			{
				DeleteDialogViewModel = new DeleteDialogViewModel(WorkingListType.Led, vm.Id.Value, DeleteLedTask);
			}
		}
		private async Task DeleteLedTask(int ledTaskId)
		{
			try
			{
				IsLoading = true;

				await AppServices.DataService.DeleteLedTask(ledTaskId);
				// Runs the whole Initialize again, reloading texts, metadata and the list, not
				// just the fetch. Failures in either step are logged, not rethrown.
				await Initialize();
			}
			catch (Exception e)
			{
				AppServices.LogService.HandleException(e);
			}
			finally
			{
				IsLoading = false;
			}
		}

		#endregion
	}
}
