/*
 * Registers this device for push delivery through an Azure Notification Hub, and can remove that
 * registration again. RegistraterPushNotifcation reads the Firebase instance-ID token and builds a
 * hub from the name and connection string supplied by the resolved ILoginService. It then
 * registers a template named "SensetimeAlert" with two tags, and UnregisterPushNotifcation drops
 * the template of that same name. Both run their work inside Task.Run and catch every exception,
 * logging it and passing it to ILogService, so the awaited task never faults. The OnNewToken
 * override only logs.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Util;

using Firebase.Iid;
using Firebase.Messaging;

using ObroMex.Core.Interfaces;

using MvvmCross;

using WindowsAzure.Messaging;

namespace ObroMex.Droid.PushNotification
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class MyFirebaseIIDService : FirebaseMessagingService
	{
		private const string TAG = "FirebaseMessagingService";

		public override void OnNewToken(string p0)
		{
			base.OnNewToken(p0);

			Log.Info(TAG, $"OnNewToken()");
		}

		public static async Task RegistraterPushNotifcation(Context context)
		{
			await Task.Run(() =>
			{
				try
				{
					var identity = FirebaseInstanceId.Instance;
					// The token is read by invoking the Java getToken method through reflection on
					// the instance's class.
					var instanceIdToken = identity.Class.GetMethod("getToken").Invoke(identity).ToString();

					if(string.IsNullOrEmpty(instanceIdToken))
					{
						// Thrown only to reach the catch below, so an empty token is logged and
						// reported instead of being registered.
						throw new Exception("Failed to registrater push notifcation token because of the token is empty");
					}

					Log.Debug(TAG, $"Registrater Push Notifcation: {instanceIdToken}");

					var loginService = Mvx.IoCProvider.Resolve<ILoginService>();
					var loginHub = new NotificationHub(loginService.GetPushNotificationHubName(), loginService.GetPushNotificationConnectionString(), context);
					var tags = new string[] { loginService.TagDistributeAlertPush, loginService.TagTrialPlanPush };
					// Hub template: when a notification is sent, the hub fills each $(...)
					// placeholder with the matching notification property and delivers the result
					// as a data payload.
					var template = "{ \"data\" : {\"Title\":\"$(Title)\", \"Message\":\"$(Message)\", \"CowId\":\"$(CowId)\", \"GroupId\":\"$(GroupId)\", \"AlertType\":\"$(AlertType)\", \"MessageType\":\"$(MessageType)\" }}";

					var registration = loginHub.RegisterTemplate(instanceIdToken, "SensetimeAlert", template, tags);

					Log.Debug(TAG, $"Successful registration of ID {registration.RegistrationId}");
				}
				catch (Exception ex)
				{
					Log.Error(TAG, ex.ToString());
					Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
				}
			})
			.ConfigureAwait(false);
		}

		public static async Task UnregisterPushNotifcation(Context context)
		{
			await Task.Run(() =>
			{
				try
				{
					Log.Debug(TAG, $"UnregisterPushNotifcation()");

					var loginService = Mvx.IoCProvider.Resolve<ILoginService>();
					var loginHub = new NotificationHub(loginService.GetPushNotificationHubName(), loginService.GetPushNotificationConnectionString(), context);

					// Must use the same template name as the registration above, or that
					// registration is not removed.
					loginHub.UnregisterTemplate("SensetimeAlert");
					Log.Debug(TAG, $"Successful Unregister");
				}
				catch (Exception ex)
				{
					Log.Error(TAG, ex.ToString());
					Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
				}
			})
			.ConfigureAwait(false);
		}
	}
}
