/*
 * Receives Firebase Cloud Messaging data messages and turns them into Android notifications.
 * OnMessageReceived holds a partial wake lock and makes sure the MvvmCross setup is initialized.
 * It reads the type, title and message from the data dictionary, plus cow, group and alert type
 * for one message type, and passes a PushNotificationModel to CreateNotification. That method
 * chooses which activity a tap opens, attaches the serialized model, and posts the notification
 * with a large icon chosen by GetPushLargeIcon. Errors are logged through ILogService and never
 * leave the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Firebase.Messaging;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Droid.Views;
using MvvmCross.Platforms.Android.Core;
using M = Android.Media;

namespace ObroMex.Droid.PushNotification
{
    /// <summary>
    /// Registers this class as a service that receives the Firebase messaging event intent.
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        public const string TAG = "FirebaseMessagingService";
        // Static, so the count is shared by all instances in the process. Each notification uses
        // the current value as both its notification ID and its PendingIntent request code, then
        // increments it, so new posts do not replace earlier ones.
        public static int NotificationID = 1;
        private readonly Lazy<ILogService> _logService = new Lazy<ILogService>(() => AppServices.GetIocDependcy<ILogService>());
        // Used as both the channel ID and the channel's visible name.
        private readonly string _channel = "Alerts";

        public MyFirebaseMessagingService()
        {
            Log.Info(TAG, $"{nameof(MyFirebaseMessagingService)}() constructor");
        }

        public override void OnMessageReceived(RemoteMessage p0)
        {
            // A partial wake lock keeps the CPU running while the message is handled; the finally
            // block releases it if it is held.
            var wakeLock =
                PowerManager.FromContext(this).NewWakeLock(WakeLockFlags.Partial, "OnMessageReceived");
            try
            {
                //we restart the IOC because in some cases the serivce start running before the App started to boot up
                //this cause null reference execption in moderate mode
                var setup = MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext);
                setup.EnsureInitialized();

                // Acquire sits inside the try; if setup throws first, the finally skips Release
                // because the lock is not held.
                wakeLock.Acquire();

                base.OnMessageReceived(p0);

                var data = p0.Data;
                if (data == null)
                {
                    _logService.Value.LogInfoAndBreak($"Push Notification Message is Empty");
                    return;
                }

                var builder = new System.Text.StringBuilder();
                builder.AppendLine("{");
                foreach (var kv in data.Keys)
                {
                    builder.AppendLine(kv + " : " + data[kv]);
                }
                builder.AppendLine("}");

                //we get the values from the dictionary because its possilbe that the service is up and running but the app isn't started
                //and we cant resolve the UserService and the what we can do is deserialize it
                Enum.TryParse<PushNotificationType>(GetValue(data, "MessageType"), out PushNotificationType notificationType);

                var title = GetValue(data, nameof(PushNotificationModel.Title));
                var messageText = GetValue(data, nameof(PushNotificationModel.Message));
                long? cowId = null;
                long? groupId = null;
                // Stays general for any message type other than Nathification, so those messages
                // never carry cow, group or alert data.
                PushNotificationAlertType pushAlertType = PushNotificationAlertType.general;

                if (notificationType == PushNotificationType.Nathification)
                {
                    if (!string.IsNullOrWhiteSpace(GetValue(data, nameof(PushNotificationModel.CowId))))
                    {
                        // Int64.Parse throws on non-numeric text; the outer catch then logs the
                        // exception and no notification is shown.
                        cowId = Int64.Parse(GetValue(data, nameof(PushNotificationModel.CowId)));
                    }
                    if (!string.IsNullOrWhiteSpace(GetValue(data, nameof(PushNotificationModel.GroupId))))
                    {
                        groupId = Int64.Parse(GetValue(data, nameof(PushNotificationModel.GroupId)));
                    }
                    if (!string.IsNullOrWhiteSpace(GetValue(data, "AlertType")))
                    {
                        var alertType = GetValue(data, "AlertType");
                        // Enum.Parse is case-sensitive here and throws for an unknown name, which
                        // also ends in the outer catch.
                        pushAlertType = (PushNotificationAlertType)Enum.Parse(typeof(PushNotificationAlertType), alertType);
                    }

                    // A Nathification message whose AlertType is absent or general is dropped
                    // without posting a notification.
                    if(pushAlertType == PushNotificationAlertType.general)
                    {
                        return;
                    }
                }
                
                var pushNotification = new PushNotificationModel
                {
                    Title = title,
                    Message = messageText,
                    CowId = cowId,
                    GroupId = groupId,
                    PushAlertType = pushAlertType,
                    NotificationType = notificationType
                };

                _logService.Value.LogInfoAndBreak($"Recieved push notification: \nTitle: {title} MessageText: {messageText} PushAlertType: {pushAlertType} NotificationType: {notificationType} cowId: {cowId} groupId: {groupId}");

                // A notification is posted only when there is message text; a missing title stays
                // null.
                if (!string.IsNullOrEmpty(messageText))
                    CreateNotification(this, pushNotification);
            }
            catch (Exception exception)
            {
                Log.Error(TAG, exception.ToString());
                _logService.Value.HandleException(exception);
            }
            finally
            {
                if (wakeLock.IsHeld)
                    wakeLock.Release();
            }
        }

        void CreateNotification(Context context, PushNotificationModel pushNotification)
        {
            try
            {
                var activityManager = context.GetSystemService(Context.ActivityService) as ActivityManager;
                var classString = "";
                // GetRunningTasks(10) checks only the ten most recent tasks, and only those whose
                // top activity belongs to the package "gardedor.sensetime".
                var task = activityManager?.GetRunningTasks(10).FirstOrDefault(t => t.TopActivity.PackageName == "gardedor.sensetime");
                // When no task matches, the class name is empty, which leads to SplashView below.
                classString = task?.TopActivity?.ClassName ?? "";

                Intent resultIntent;

                // A tap opens MainView when the app's top activity is already MainView or
                // SplashView, and SplashView otherwise. For example, a class name ending in
                // "MainView" picks MainView, while any other screen starts again through
                // SplashView.
                if (classString.EndsWith(nameof(MainView), StringComparison.OrdinalIgnoreCase) || classString.EndsWith(nameof(SplashView), StringComparison.OrdinalIgnoreCase))
                    resultIntent = new Intent(this, typeof(MainView));
                else
                    resultIntent = new Intent(this, typeof(SplashView));

                // The model travels as JSON under the extra key PushNotificationModel; SingleTop
                // lets a target instance already on top receive the intent instead of a new copy
                // being created.
                resultIntent.PutExtra(nameof(PushNotificationModel), Core.Helpers.JsonHelper.SerializeObject(pushNotification));
                resultIntent.AddFlags(ActivityFlags.SingleTop);

                NotificationManager notificationManager = null;
                // Channels exist only from API 26 on. Creating the channel on every call is
                // allowed, because an existing channel with the same ID is kept. Older versions
                // ignore the channel ID given to the builder.
                if ((int)Build.VERSION.SdkInt >= 26)
                {
                    notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                    NotificationChannel myChannel = new NotificationChannel(_channel, _channel, NotificationImportance.High);
                    notificationManager.CreateNotificationChannel(myChannel);
                }
                else
                {
                    notificationManager = NotificationManager.FromContext(context);
                }

                var notificationBuilder = new NotificationCompat.Builder(context, _channel)
                    .SetContentTitle(pushNotification.Title)
                    .SetContentText(pushNotification.Message)
                    .SetTicker(pushNotification.Message)
                    .SetAutoCancel(true)
                    .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                    .SetStyle(new NotificationCompat.BigTextStyle().BigText(pushNotification.Message))
                    .SetContentIntent(PendingIntent.GetActivity(context, NotificationID, resultIntent, PendingIntentFlags.UpdateCurrent))
                    .SetSmallIcon(Resource.Drawable.Icon)
                    .SetColor(Color.Rgb(240, 76, 57));

                // Null for types with no mapped drawable; the notification then shows only the
                // small icon.
                var largeIcon = GetPushLargeIcon(pushNotification.PushAlertType);
                if (largeIcon != null)
                {
                    var largeIconBitmap = BitmapFactory.DecodeResource(Application.Context.Resources, (int)largeIcon);
                    notificationBuilder.SetLargeIcon(largeIconBitmap);
                }

                // Posts with the current ID and then increments it, so the first notification uses
                // 1 and the next uses 2.
                notificationManager.Notify(NotificationID++, notificationBuilder.Build());
            }
            catch (Exception ex)
            {
                _logService.Value.HandleException(ex);
            }
        }

        // Maps alert types to large-icon drawables, with some types sharing one. General is not
        // mapped, so non-Nathification messages, which keep general, reach the default branch and
        // get no large icon.
        private int? GetPushLargeIcon(PushNotificationAlertType alertType)
        {
            switch (alertType)
            {
                case PushNotificationAlertType.Heat:
                case PushNotificationAlertType.Heat_7_13:
                    return Resource.Drawable.notification_Heat;
                case PushNotificationAlertType.Heat_48H:
                    return Resource.Drawable.notification_Heat_48H;
                case PushNotificationAlertType.HealthStatus:
                case PushNotificationAlertType.inActive_Calf:
                    return Resource.Drawable.notification_alert_wand;
                case PushNotificationAlertType.LateCalf:
                    return Resource.Drawable.notification_late_calft;                
                case PushNotificationAlertType.HoofTrimming:
                    return Resource.Drawable.notification_hoof;
                default:
                    _logService.Value.LogInfoAndBreak($"Push notification icon not found for {typeof(PushNotificationAlertType)}: {alertType}");
                    return null;
            }
        }

        // Logs a missing key and returns null for it, so callers must treat null as an absent
        // value.
        private string GetValue(IDictionary<string, string> dataDictionary, string key)
        {
            if (dataDictionary.ContainsKey(key))
                return dataDictionary[key];

            _logService.Value.LogInfoAndBreak($"Push notification value not found for key: {key}");
            return null;
        }
    }
}
