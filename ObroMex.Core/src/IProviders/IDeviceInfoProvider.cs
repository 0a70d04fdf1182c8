/*
 * Reports the app version, the app name and the device operating system.
 */
using ObroMex.Core.Enums;

namespace ObroMex.Core.IProviders
{
    public interface IDeviceInfoProvider
    {
        string GetAppVarsion();

        string GetAppName();

        DeviceOperationSystem GetDeviceOperationSystem();
    }
}
