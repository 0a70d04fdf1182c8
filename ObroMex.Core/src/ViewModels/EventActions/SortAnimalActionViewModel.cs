/*
 * Builds a single-occurrence sorting task for one animal and creates it through the data service.
 * The constructor creates a task of type Animals with a Single schedule, then builds the title,
 * shift, date, pen and days view models, each given this instance. Initialize must run before use:
 * it reads the animal id from the navigation JSON and adds it to the task. It then sets the
 * earliest date, feeds the sorting-gate metadata to the child view models, and snapshots the task.
 * ValidateSave compares the live task with that snapshot, and saving removes the whole-day shift
 * marker before posting.
 */
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.ViewModels.SortingGate.SortingTask;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class SortAnimalActionViewModel : ActionBaseViewModel, ISortingTaskViewModel
    {
        /// <summary>
        /// Sorting-gate metadata received in SetMetaData; null when the value passed in is not a
        /// SortingGateMetaDataModel.
        /// </summary>
        protected SortingGateMetaDataModel _SortingGateMetadata;
        public SortingTaskModel OriginalSortingTaskModel { get; set; }
        public SortingTaskModel SortingTaskModel { get; set; }
        public ISortingTaskValidator SortingTaskValidator { get; set; }
        public string AnimalId { get; set; }
        public ISortingTaskTitleViewModel SortingTaskTitleViewModel { get; set; }
        public ISortingTaskDateViewModel SortingTaskDateViewModel { get; set; }
        public ISortingTaskShiftViewModel SortingTaskShiftViewModel { get; set; }
        public ISortingTaskPenViewModel SortingTaskPenViewModel { get; set; }
        public ISortingTaskDaysViewModel SortingTaskDaysViewModel { get; set; }

        public SortAnimalActionViewModel()
        {
            // Every task created here targets animals and runs once; the child view models below
            // read and edit this same instance.
            SortingTaskModel = new SortingTaskModel
            {
                Type = SchedulerTaskType.Animals,
                Schedule = new ScheduleModel
                {
                    Type = ScheduleTypeModel.Single
                }
            };
            SortingTaskTitleViewModel = new SortingTaskTitleViewModel(this);
            SortingTaskShiftViewModel = new SortingTaskShiftViewModel(this);
            // The date view model takes the shift view model, so the shift view model has to be
            // built first.
            SortingTaskDateViewModel = new SortingTaskDateViewModel(this, SortingTaskShiftViewModel);
            SortingTaskPenViewModel = new SortingTaskPenViewModel(this);
            SortingTaskDaysViewModel = new SortingTaskDaysViewModel(this);
            SortingTaskValidator = new SortingTaskAnimalsValidator();
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // The animal to sort is carried in the navigation parameters as an EventActionModel
            // whose EntityName holds the animal id.
            var actionModel = JsonHelper.DeSerializerResponse<EventActionModel>(NavigationParameter.JsonParams);
            AnimalId = actionModel.EntityName;
            SortingTaskModel.Animals.Add(AnimalId);
            // Uses the date part of the server clock, so the lower bound is the start of the
            // server's current day rather than the device's.
            SortingTaskDateViewModel.MinDate = SchedulerHelper.GetServerNowTime().Date;
            SetMetaData(AppServices.LoginService.SortingGateMetaData);
            // The snapshot is taken last, after the animal and metadata are applied, so
            // ValidateSave measures user edits against this initialized state rather than the bare
            // constructor defaults.
            await CloneOriginalEntity();
        }

        /// <summary>
        /// Set and init metadata vars and view
        /// </summary>
        /// <param name="res"></param>
        protected override void SetMetaData<T>(T res)
        {
            // With a failed cast every child below receives null through the ?. operators instead
            // of throwing here.
            _SortingGateMetadata = res as SortingGateMetaDataModel;
            SortingTaskShiftViewModel.SetTaskShifts(_SortingGateMetadata?.Shifts);
            SortingTaskShiftViewModel.InitializeShiftsListSource(_SortingGateMetadata?.Shifts);
            SortingTaskPenViewModel.SetPens(_SortingGateMetadata?.Pens);
            SortingTaskDaysViewModel.SetRepeatForMetaData(_SortingGateMetadata?.Shifts);
        }

        protected override async Task OnSaveCommand()
        {
            try
            {
                IsLoading = true;

                // The date view model's TaskDate is refreshed from the epoch value stored on the
                // model before the model is sent.
                SortingTaskDateViewModel.TaskDate = EpochDateTimeConverter.GetDateTimeOffset(SortingTaskModel.Date);
                // Returns the same SortingTaskModel instance after removing the whole-day marker,
                // so the live model is changed too.
                var createModel = GetSortingTaskModelForSaveOrCreate();

                var result = await AppServices.DataService.CreateSortingTask(createModel);

                // On a server error the message is shown and the view stays open; only a
                // successful create closes it.
                if (result.HasError)
                {
                    SetErrorMessage(result.ErrorMessage);
                }
                else
                {
                    AppServices.NotifyUserProvider.ShowDone();
                    AppServices.ApplicationProvider.HideKeyBoard();
                    await AppServices.NavigationService.CloseViewModel(this);
                }

                // Analytics label for the repeat length: with repetitions on and a selected item
                // whose Model is 7, the event is "sort_animal_7_days"; any missing piece falls
                // back to 1. It is tracked after both the error and success branches.
                int repeatDays = SortingTaskDaysViewModel.WithRepetitions && SortingTaskDaysViewModel.DaySelectedItem != null && SortingTaskDaysViewModel.DaySelectedItem.Model.HasValue
                    ? (int)SortingTaskDaysViewModel.DaySelectedItem.Model.Value
                    : 1;

                AppServices.AnalyticBizModelProvider.TrackEvent("sort_gate", "reportentry_sort", $"sort_animal_{repeatDays}_days");
            }
            catch (System.Exception e)
            {
                // Any exception, including one from deserialization or the data service, is logged
                // here, and the finally block still clears IsLoading.
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public async Task CloneOriginalEntity()
        {
            OriginalSortingTaskModel = await JsonHelper.CloneObjectAsync(SortingTaskModel);
        }

        public void ValidateSave()
        {
            // The validator gets both the edited task and the snapshot from CloneOriginalEntity,
            // so this is meaningful only after Initialize has run.
            IsSaveButtonEnabled = SortingTaskValidator.IsValidate(SortingTaskModel, OriginalSortingTaskModel);
        }

        /// <summary>
        /// Get viewmodel properties and set them on sorting task model
        /// for now setting only superficial props
        /// </summary>
        /// <returns></returns>
        public SortingTaskModel GetSortingTaskModelForSaveOrCreate()
        {
            //Whole day is marked as shift so no need to send shifts at all
            if (SortingTaskModel.Schedule.ShiftIds.IsNotNullOrEmpty())
            {
                // A shift id of -1 marks the whole day; for [-1, 3] the list becomes [3]. Only the
                // first -1 is removed.
                var wholeDayShiftIndex = SortingTaskModel.Schedule.ShiftIds.FindIndex(i => i == -1);
                if (wholeDayShiftIndex > -1)
                {
                    SortingTaskModel.Schedule.ShiftIds.RemoveAt(wholeDayShiftIndex);
                }
            }

            return SortingTaskModel;
        }
    }
}
