/*
 * Declares the LED operation calls: turning LEDs on or off ad hoc, reading and setting the
 * system-wide toggle, managing scheduled tasks and reading LED reports. Each returns a Task of
 * WebResult. Several routes are shared: the toggle route serves both get and set, and the
 * scheduledtask routes serve listing, creating, editing and deleting.
 */
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Led;
using ObroMex.Core.Models.LedLightning;
using ObroMex.Core.Models.LedLightning.API;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.WorkingList.ApiModels;

namespace ObroMex.Core.Interfaces.ApiServices {
    public interface ILedOperationApiService {
        [ApiUrl("/ledoperation/adhoctask")]
        Task<WebResult<ErrorModelResult>> TurnOnLed(TurnOnLedModel turnOnLedModel);

        [ApiUrl("/ledoperation/turnledoff")]
        Task<WebResult<ErrorModelResult>> TurnOffLed(TurnOffLedModel turnOffLedModel);

        /// <summary>
        /// Sends the same LedOperationActivationModel that GetGlobalLedOperationStatus reads back.
        /// </summary>
        [ApiUrl("/system/ledoperation/toggle")]
        Task<WebResult<ErrorModelResult>> SetGlobalLedOperationStatus(LedOperationActivationModel model);

        [ApiUrl("/system/ledoperation/toggle")]
        Task<WebResult<LedOperationActivationModel>> GetGlobalLedOperationStatus();

        [ApiUrl("/ledoperation/scheduledtask")]
        Task<WebResult<LedWorkingListResult>> GetLedTasks();

        [ApiUrl("/ledoperation/reports")]
        Task<WebResult<ReportListModel>> GetLedReportList();

        [ApiUrl("/ledoperation/scheduledtask/{0}")]
        Task<WebResult<EmpyWebResult>> DeleteLedTask(int taskId);

        [ApiUrl("/ledoperation/ledlightingreport")]
        Task<WebResult<LedReportApiModel>> GetLedLightningReport();

        /// <summary>
        /// Takes the task id and an enabled-state model, so a task can be switched without
        /// resending the whole task.
        /// </summary>
        [ApiUrl("/ledoperation/scheduledtask/{0}/enabled")]
        Task<WebResult<EmpyWebResult>> ToggleLedTaskEnabled(int ledTaskId, LedTaskEnabledModel model);

        [ApiUrl("/ledoperation/scheduledtask")]
        Task<WebResult<LedWorkingListApiModel>> CreateNewLedTask(LedWorkingListApiModel ledTaskModel);

        /// <summary>
        /// Takes only the task model for a template with a {0} slot, while DeleteLedTask passes the
        /// taskId directly.
        /// </summary>
        [ApiUrl("/ledoperation/scheduledtask/{0}")]
        Task<WebResult<LedWorkingListApiModel>> EditLedTask(LedWorkingListApiModel ledTask);
    }
}
