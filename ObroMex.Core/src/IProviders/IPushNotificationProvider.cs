/*
 * Registers the device with the push notification service or unregisters it, asynchronously.
 */
using System.Threading.Tasks;

namespace ObroMex.Core.IProviders
{
    public interface IPushNotificationProvider
    {
        Task RegisterToPushService();

        Task UnRegisterFromPushService();
    }
}
