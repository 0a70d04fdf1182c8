/*
 * Sends events and screen views to Google Analytics through a Tracker. Each TrackEvent and
 * TrackView call first runs InitTracker, which builds a fresh tracker from the top activity and
 * stores it in _tracker. Only then does it call SetUserProperties, which depends on that tracker.
 * Each hit is built, given the analytics headers and sent, and any exception is passed to
 * ILogService.
 */
using System;
using System.Collections.Generic;
using Android.Gms.Analytics;
using Android.Gms.Analytics.HitBuilders;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.System;
using MvvmCross;

namespace ObroMex.Droid.Provaiders
{
    /// <summary>
    /// Google Analytic Provider
    /// https://github.com/googleanalytics/android-v4-sdk
    /// </summary>
    public class GoogleAnalyticProvider : IGoogleAnalyticProvider
    {
        #region Private Prperties
        private Tracker _tracker;
        private IAnalyticService _analyticService;
        protected IAnalyticService AnalyticService => _analyticService ?? (_analyticService = Mvx.IoCProvider.Resolve<IAnalyticService>());
        #endregion
        #region Private Method
        /// <summary>
        /// Replaces _tracker on every call. The tracker sends queued hits every 5 seconds, reports
        /// exceptions, collects the advertising ID and tags hits with the app version. Automatic
        /// activity tracking is off, so screens are recorded only through TrackView.
        /// </summary>
        private void InitTracker()
        {
            GoogleAnalytics tracker = GoogleAnalytics.GetInstance(Mvx.IoCProvider.Resolve<MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity>().Activity);
            tracker.SetLocalDispatchPeriod(5);
            _tracker = tracker.NewTracker("YOUR_GA_TRACKING_ID");
            _tracker.EnableExceptionReporting(true);
            _tracker.EnableAdvertisingIdCollection(true);
            _tracker.EnableAutoActivityTracking(false);
            _tracker.SetAppVersion(Mvx.IoCProvider.Resolve<IDeviceInfoProvider>().GetAppVarsion());
        }


        /// <summary>
        /// Sets each header on the tracker by name, so later hits from that tracker keep it, and
        /// adds it to this hit as a custom dimension at the header's index; this must run before
        /// Build or the dimensions are not included.
        /// </summary>
        private void SetUserProperties(HitBuilder hitBuilder)
        {
            var Headers = AnalyticService.GetAnalyticHeader();
            foreach (var item in Headers)
            {
                _tracker.Set(item.Name, item.Value);
                hitBuilder.SetCustomDimension(item.Index, item.Value);
            }
        }

        #endregion

        #region Public Method
        public void TrackEvent(string action, string data = "")
        {
            // Uses the action as the category too, with data as the label.
            TrackEvent(action, action, data);
        }

        public void TrackEvent(string category, string action, string label)
        {
            try
            {

                InitTracker();
                category = TextHelper.ClearText(category);
                action = TextHelper.ClearText(action);
                label = TextHelper.ClearText(label);

                var hitBuilder = new EventBuilder()
                                       .SetCategory(category)
                                       .SetAction(action)
                                       .SetLabel(label);
                SetUserProperties(hitBuilder);
                _tracker.Send(hitBuilder.Build());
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
                InitTracker();
                viewName = TextHelper.ClearText(viewName);
                // The screen name is set on the tracker before the screen view hit is built, so
                // that hit carries it.
                _tracker.SetScreenName(viewName);
                var hitBuilder = new ScreenViewBuilder();
                SetUserProperties(hitBuilder);
                _tracker.Send(hitBuilder.Build());
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
        }
        #endregion
    }
}
