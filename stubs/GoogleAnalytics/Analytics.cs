// Stand-in for the Play Services analytics (Android.Gms.Analytics): trackers record the fields set on them and
// the hits sent; nothing leaves the device. Only the members ObroMex calls.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics
    {
        static GoogleAnalytics _instance;

        GoogleAnalytics()
        {
        }

        public int LocalDispatchPeriod { get; private set; }
        public List<Tracker> Trackers { get; } = new List<Tracker>();

        public static GoogleAnalytics GetInstance(Context context) => _instance ??= new GoogleAnalytics();

        public void SetLocalDispatchPeriod(int dispatchPeriodInSeconds) => LocalDispatchPeriod = dispatchPeriodInSeconds;

        public Tracker NewTracker(string trackingId)
        {
            var tracker = new Tracker(trackingId);
            Trackers.Add(tracker);
            return tracker;
        }
    }

    public class Tracker
    {
        internal Tracker(string trackingId)
        {
            Fields["&tid"] = trackingId;
        }

        public Dictionary<string, string> Fields { get; } = new Dictionary<string, string>();
        public List<IDictionary<string, string>> SentHits { get; } = new List<IDictionary<string, string>>();

        /// <summary>
        /// Only records the flag. In Play Services, enabling exception reporting also installs a
        /// handler that sends a hit for each uncaught exception.
        /// </summary>
        public void EnableExceptionReporting(bool enabled) => Fields["exceptionReporting"] = enabled.ToString();
        public void EnableAdvertisingIdCollection(bool enabled) => Fields["advertisingIdCollection"] = enabled.ToString();
        public void EnableAutoActivityTracking(bool enabled) => Fields["autoActivityTracking"] = enabled.ToString();
        public void SetAppVersion(string version) => Fields["&av"] = version;
        public void SetScreenName(string screenName) => Fields["&cd"] = screenName;
        public void Set(string key, string value) => Fields[key] = value;

        // A hit carries the tracker's fields overlaid with the hit's own parameters.
        public void Send(IDictionary<string, string> parameters)
        {
            var hit = new Dictionary<string, string>(Fields);
            foreach (var pair in parameters)
                hit[pair.Key] = pair.Value;
            SentHits.Add(hit);
        }
    }
}

namespace Android.Gms.Analytics.HitBuilders
{
    public abstract class HitBuilder
    {
        protected readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();

        public HitBuilder SetCustomDimension(int index, string dimension)
        {
            Parameters["&cd" + index] = dimension;
            return this;
        }

        public IDictionary<string, string> Build() => new Dictionary<string, string>(Parameters);
    }

    public class EventBuilder : HitBuilder
    {
        public EventBuilder()
        {
            Parameters["&t"] = "event";
        }

        public EventBuilder SetCategory(string category) => Set("&ec", category);
        public EventBuilder SetAction(string action) => Set("&ea", action);
        public EventBuilder SetLabel(string label) => Set("&el", label);

        EventBuilder Set(string key, string value)
        {
            Parameters[key] = value;
            return this;
        }
    }

    public class ScreenViewBuilder : HitBuilder
    {
        public ScreenViewBuilder()
        {
            Parameters["&t"] = "screenview";
        }
    }
}
