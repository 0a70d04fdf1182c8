/*
 * Registers and unregisters the device for push notifications through MyFirebaseIIDService, using
 * the current top activity as context. Both operations need that activity to be a MainView;
 * otherwise they log an info message and return without calling the service.
 */
using System.Threading.Tasks;
using ObroMex.Core.IProviders;
using ObroMex.Droid.PushNotification;
using ObroMex.Droid.Views;
using MvvmCross;

namespace ObroMex.Droid.Provaiders
{
    public class PushNotificationProvider : IPushNotificationProvider
    {
        public async Task RegisterToPushService()
        {
            // Any other activity type, or no activity at all, yields null here.
            var context = Mvx.IoCProvider.Resolve<MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity>().Activity as MainView;
            if (context == null)
            {
                Mvx.IoCProvider.Resolve<Core.Interfaces.ILogService>().LogInfoAndBreak("Failed to register to push service because activity is null");
                return;
            }

            await MyFirebaseIIDService.RegistraterPushNotifcation(context);
        }

        public async Task UnRegisterFromPushService()
        {
            var context = Mvx.IoCProvider.Resolve<MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity>().Activity as MainView;
            if (context == null)
            {
                Mvx.IoCProvider.Resolve<Core.Interfaces.ILogService>().LogInfoAndBreak("Failed to unregister to push service because activity is null");
                return;
            }

            await MyFirebaseIIDService.UnregisterPushNotifcation(context);
        }
    }
}
