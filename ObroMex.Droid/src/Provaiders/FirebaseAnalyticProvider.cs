/*
 * Sends analytics events and screen views to Firebase Analytics for the activity that MvvmCross
 * reports as currently on top. Before each event or view, GetGoogleAnalytic fetches the Firebase
 * instance and copies every header from IAnalyticService into it as a user property, so the
 * properties match the headers at the time of the call. Texts pass through TextHelper.ClearText
 * first. Any exception goes to ILogService instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.System;
using Firebase.Analytics;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace ObroMex.Droid.Provaiders
{
    /// <summary>
    /// Firebase Analytic Provider
    /// </summary>
    public class FirebaseAnalyticProvider : IFirebaseAnalyticProvider
    {


        private IAnalyticService _analyticService;
        protected IAnalyticService AnalyticService => _analyticService ?? (_analyticService = Mvx.IoCProvider.Resolve<IAnalyticService>());

        FirebaseAnalytics GetGoogleAnalytic(Activity activity)
        {
            var firebaeseAnalytics = FirebaseAnalytics.GetInstance(activity);
            var Headers = AnalyticService.GetAnalyticHeader();
            foreach (var item in Headers)
            {
                firebaeseAnalytics.SetUserProperty(item.Name, item.Value);
            }

            return firebaeseAnalytics;
        }
        public void TrackEvent(string action, string data = "")
        {
            // The single-action form uses the action as both the event name and the category, with
            // data as the label.
            TrackEvent(action, action, data);
        }

        public void TrackEvent(string category, string action, string label)
        {
            try
            {
                var CurrentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                var firebaeseAnalytics = GetGoogleAnalytic(CurrentActivity);
                // This check runs after the instance fetch, so the user properties are still
                // applied when action is null even though no event is logged.
                if (action == null)
                    return;
                action = TextHelper.ClearText(action);
                label = TextHelper.ClearText(label);
                category = TextHelper.ClearText(category);
                // The cleaned action becomes the event name; label and category are sent as string
                // parameters under those two keys.
                var eventValues = new Bundle();
                eventValues.PutString("label", label);
                eventValues.PutString("category", category);
                firebaeseAnalytics.LogEvent(action, eventValues);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
        }

        public void SetHeaders(List<AnalyticHeader> headers)
        {
            
        }

        public void TrackView(string viewName)
        {

            try
            {
                var CurrentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                var firebaeseAnalytics = GetGoogleAnalytic(CurrentActivity);
                viewName = TextHelper.ClearText(viewName);
                Mvx.IoCProvider.Resolve<IDebugTraceProvider>().Warn("FireBase Analytics Android", $"Start Track  View : {viewName}");
                // The cleaned view name is used as both the screen name and the screen class
                // override.
                firebaeseAnalytics.SetCurrentScreen(CurrentActivity, viewName, viewName);
                Mvx.IoCProvider.Resolve<IDebugTraceProvider>().Warn("FireBase Analytics Android", $"Finish Track  View : {viewName}");

            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
        }
    }
}
