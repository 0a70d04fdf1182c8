/*
 * Checks whether app and server versions are compatible and shows the dialogs that go with the
 * result. Server checks are async and compare the app version with the server version. Client
 * checks compare against SupportedClientVersionsModel for the given OS. The enable flag and
 * minimum server version can be read here but are set only through SetCompatibilityProperties or
 * SetDefaultProperties.
 */
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.System.Login;

namespace ObroMex.Core.Interfaces
{
    public interface ICompatibilityService
    {
        Task<bool> IsServerVersionAllowed(string currentAppVersion, string serverVersion);

        void ShowServerUncompatibilityConfirmationDialog(string version, AlertDialogTypes updateVersionProcessing);

        void ShowServerUncompatibilityProcessingDialog(string version, AlertDialogTypes updateVersionProcessing);

        bool IsClientVersionAllowed(string current, SupportedClientVersionsModel supportedClient, DeviceOperationSystem os);

        void ShowClientUpdateVersionDialog(System.Func<Task> cancelAction);

        Task ClearCacheVariables();

        Task ShowServerUncompatibilityDialog(string dataDisplayVersion);

        void CloseAlertDialogIfOpen();

        AlertDialogModel CreateAlertModel(AlertDialogTypes alertDialogType);

        /// <summary>
        /// Read-only in this interface. Its value is changed by the two setter methods below.
        /// </summary>
        bool EnableServerVersionCompatible { get; }
        string MinimumServerVersion { get; }

        void SetCompatibilityProperties(bool enableServerVersionCompatible, string minimumServerVersion);
        void SetDefaultProperties();
    }
}
