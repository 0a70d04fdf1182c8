// Stand-in for the PDF library's licensing: records the key and checks nothing.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        internal static string LicenseKey { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            LicenseKey = licenseKey;
        }
    }
}
