// Stand-in for the crash-reporting client (Mindscape.Raygun4Net): records the key, the user and whether crash
// reporting was attached; sends nothing. Only the members ObroMex calls.
namespace Mindscape.Raygun4Net
{
    public class RaygunClient
    {
        RaygunClient(string apiKey)
        {
            ApiKey = apiKey;
        }

        public static RaygunClient Current { get; private set; }
        public string ApiKey { get; }
        public string User { get; set; }
        public bool CrashReportingAttached { get; private set; }

        public static RaygunClient Initialize(string apiKey) => Current = new RaygunClient(apiKey);

        public void AttachCrashReporting() => CrashReportingAttached = true;
    }
}
