/*
 * Shared state and commands for the screens that edit one sorting task. Initialize copies header,
 * shift and title values from the navigation parameter and loads the task by id through the data
 * service. SetMetaData fills pens from the login service metadata. CloneOriginalEntity stores a
 * baseline, and ValidateSave compares it with the current model through the active validator to
 * enable or disable save. Derived screens call Initialize, SetMetaData and CloneOriginalEntity in
 * that order. Save and delete call the data service and close the screen only when the result has
 * no error; close, save and delete log exceptions instead of rethrowing them.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Infra;
using MvvmCross.Commands;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask
{
    public abstract class BaseSortingTaskViewModel : BaseViewModel<SchedulerTaskModel>, ISortingTaskViewModel
    {
        /// <summary>
        /// Filled by SetMetaData from the login service. Derived SetMetaData overrides read shifts
        /// and reports from it after calling the base, and must allow for it being null.
        /// </summary>
        protected SortingGateMetaDataModel SortingGateMetadata;

        private string _headerColor;
        private string _shiftTitle;
        private bool _hasError;
        private string _errorMessage;
        private bool _hasData;

        #region Binding Properties

        /// <summary>
        /// Baseline set by CloneOriginalEntity and passed to the validator together with
        /// SortingTaskModel. It is null until CloneOriginalEntity has run.
        /// </summary>
        public SortingTaskModel OriginalSortingTaskModel { get; set; }
        public SortingTaskModel SortingTaskModel { get; set; }
        /// <summary>
        /// Defaults to SortingTaskBaseValidator. Derived constructors replace it, and so does the
        /// task-type picker on the new-task screen.
        /// </summary>
        public ISortingTaskValidator SortingTaskValidator { get; set; }
        public string HeaderColor
        {
            get { return _headerColor; }
            set
            {
                _headerColor = value;
                RaisePropertyChanged(() => HeaderColor);
            }
        }
        public string ShiftTitle
        {
            get { return _shiftTitle; }
            set
            {
                _shiftTitle = value;
                RaisePropertyChanged(() => ShiftTitle);
            }
        }
        public bool HasError
        {
            get { return _hasError; }
            set { SetProperty(ref _hasError, value); }
        }
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                // HasError follows the message: any non-empty text sets it true, and null or empty
                // sets it false.
                SetProperty(ref _errorMessage, value);
                HasError = !string.IsNullOrEmpty(_errorMessage);
            }
        }
        public bool HasData
        {
            get { return _hasData; }
            set
            {
                SetProperty(ref _hasData, value);
            }
        }
        public ISortingTaskPenViewModel SortingTaskPenViewModel { get; set; }

        #endregion

        protected BaseSortingTaskViewModel()
        {
            SortingTaskModel = new SortingTaskModel();
            // Sub view models receive this instance so they can reach the shared SortingTaskModel
            // and the parent's methods.
            SortingTaskPenViewModel = new SortingTaskPenViewModel(this);
            SortingTaskValidator = new SortingTaskBaseValidator();
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Save starts disabled until a later ValidateSave call enables it.
            IsSaveCommandEnabeld = false;
            ShiftTitle = NavigationParameter.ShiftTitle;
            HeaderColor = NavigationParameter.TintColor;
            // Keeps any title that a derived screen set before calling this method.
            if (string.IsNullOrEmpty(Title))
            {
                Title = NavigationParameter.TaskName;
            }
            // Set on the default model so the flag holds even when loading fails and the method
            // returns early. It is set again after a successful load because result.Data replaces
            // the instance.
            SortingTaskModel.IsPastShift = NavigationParameter.IsPastShift;
            var result = await AppServices.DataService.GetSortingTask(NavigationParameter.Id);
            if (result.HasError || !result.HasData)
            {
                return;
            }
            SortingTaskModel = result.Data;
            SortingTaskModel.IsPastShift = NavigationParameter.IsPastShift;
        }

        /// <summary>
        /// Changes SortingTaskModel in place and returns that same instance. Only the first -1 in
        /// ShiftIds is removed, so [-1, 4, 7] becomes [4, 7] and [4, -1, -1] becomes [4, -1]. When
        /// ShiftIds is null or empty, the model is left untouched.
        /// </summary>
        public SortingTaskModel GetSortingTaskModelForSaveOrCreate()
        {
            if (SortingTaskModel?.Schedule?.ShiftIds != null && SortingTaskModel.Schedule.ShiftIds.Any())
            {
                var removedNegative1Index = SortingTaskModel.Schedule.ShiftIds.FindIndex(i => i == -1);
                if(removedNegative1Index > -1)
                {
                    SortingTaskModel.Schedule.ShiftIds.RemoveAt(removedNegative1Index);
                }
            }
            return SortingTaskModel;
        }

        /// <summary>
        /// Takes the metadata held by the login service and hands its pens to the pen view model;
        /// when the metadata is null, null pens are passed. The method finishes synchronously, and
        /// the awaited completed task only satisfies the async signature.
        /// </summary>
        public virtual async Task SetMetaData()
        {
            SortingGateMetadata = AppServices.LoginService.SortingGateMetaData;
            SortingTaskPenViewModel.SetPens(SortingGateMetadata?.Pens);
            await Task.FromResult(0);
        }

        private bool _isSaveCommandEnabeld;
        public bool IsSaveCommandEnabeld
        {
            get { return _isSaveCommandEnabeld; }
            set { SetProperty(ref _isSaveCommandEnabeld, value); }
        }

        /// <summary>
        /// Derived Initialize methods call this after SetMetaData, so the baseline is taken once
        /// metadata setup is done.
        /// </summary>
        public virtual async Task CloneOriginalEntity()
        {
            OriginalSortingTaskModel = await JsonHelper.CloneObjectAsync(SortingTaskModel);
        }

        public virtual void ValidateSave()
        {
            // Save is enabled only when the validator returns true for the current model against
            // the baseline.
            IsSaveCommandEnabeld = SortingTaskValidator.IsValidate(SortingTaskModel, OriginalSortingTaskModel);
        }

        #region Close

        private ICommand _closeCommand { get; set; }
        public ICommand CloseCommand
        {
            get
            {
                // The command is created on first access, and the same instance is returned
                // afterwards.
                _closeCommand = _closeCommand ?? new MvxAsyncCommand(OnCloseCommand);
                return _closeCommand;
            }
        }
        private async Task OnCloseCommand()
        {
            try
            {
                AppServices.ApplicationProvider.HideKeyBoard();
                // There is a short pause between hiding the keyboard and closing the view model.
                await Task.Delay(100);
                await AppServices.NavigationService.CloseViewModel<SchedulerTaskModel>(this);
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
        }

        #endregion

        #region Save

        private ICommand _saveCommad { get; set; }
        public ICommand SaveCommand
        {
            get
            {
                _saveCommad = _saveCommad ?? new MvxAsyncCommand(OnSaveCommand);
                return _saveCommad;
            }
        }

        /// <summary>
        /// Sends the model, with the shift-id cleanup applied, to SaveSortingTask. The screen
        /// closes only when the result has no error. The analytics event is tracked whether or not
        /// the save succeeded. The finally block resets IsLoading even after an exception, which is
        /// logged.
        /// </summary>
        public virtual async Task OnSaveCommand()
        {
            try
            {
                IsLoading = true;
                var result = await AppServices.DataService.SaveSortingTask(GetSortingTaskModelForSaveOrCreate());
                if (!result.HasError)
                {
                    AppServices.ApplicationProvider.HideKeyBoard();
                    await AppServices.NavigationService.CloseViewModel<SchedulerTaskModel>(this);
                }
                AppServices.AnalyticBizModelProvider.TrackEvent("sort_gate", "modify_task", "modify_task");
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

        #region Delete

        private ICommand _deleteTaskCommand { get; set; }
        public ICommand DeleteTaskCommand
        {
            get
            {
                _deleteTaskCommand = _deleteTaskCommand ?? new MvxAsyncCommand(OnDeleteCommand);
                return _deleteTaskCommand;
            }
        }
        /// <summary>
        /// Deletes by SortingTaskModel.TaskId and follows the same close-on-success, track and
        /// reset pattern as save.
        /// </summary>
        private async Task OnDeleteCommand()
        {
            try
            {
                IsLoading = true;
                var result = await AppServices.DataService.DeleteSortingTask(SortingTaskModel.TaskId);
                if (!result.HasError)
                {
                    AppServices.ApplicationProvider.HideKeyBoard();
                    await AppServices.NavigationService.CloseViewModel<SchedulerTaskModel>(this);
                }
                AppServices.AnalyticBizModelProvider.TrackEvent("sort_gate", "delete_task", "delete_task");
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
