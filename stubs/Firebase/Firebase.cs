// Stand-in for the app-services SDK on Android (Firebase.Analytics, Firebase.Iid, Firebase.Messaging): analytics
// records the events, user properties and screens it is given; the instance id holds this install's token; a
// RemoteMessage carries the data a push delivers to the app's messaging service. Nothing goes over the network.
// Only the members ObroMex calls.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static FirebaseAnalytics _instance;
        readonly List<(string Name, Bundle Parameters)> _events = new List<(string, Bundle)>();

        FirebaseAnalytics()
        {
        }

        public Dictionary<string, string> UserProperties { get; } = new Dictionary<string, string>();
        public string CurrentScreen { get; private set; }

        public IReadOnlyList<(string Name, Bundle Parameters)> LoggedEvents
        {
            get
            {
                lock (_events)
                    return _events.ToArray();
            }
        }

        public static FirebaseAnalytics GetInstance(Context context)
        {
            lock (typeof(FirebaseAnalytics))
                return _instance ??= new FirebaseAnalytics();
        }

        public void LogEvent(string name, Bundle parameters)
        {
            lock (_events)
                _events.Add((name, parameters));
        }

        public void SetUserProperty(string name, string value)
        {
            lock (UserProperties)
                UserProperties[name] = value;
        }

        public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride) => CurrentScreen = screenName;
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        static FirebaseInstanceId _instance;
        readonly string _token = Guid.NewGuid().ToString("N");

        FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId Instance
        {
            get
            {
                lock (typeof(FirebaseInstanceId))
                    return _instance ??= new FirebaseInstanceId();
            }
        }

        // Reached from the app through Java reflection (Class.GetMethod("getToken")).
        [Register("getToken", "()Ljava/lang/String;", "")]
        internal string GetToken() => _token;
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage p0)
        {
        }

        public virtual void OnNewToken(string p0)
        {
        }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; }
    }
}
