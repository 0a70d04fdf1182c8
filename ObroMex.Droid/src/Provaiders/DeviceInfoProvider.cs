/*
 * Reports the fixed Android platform, the app name from a string resource, and the version name
 * from the package of the current top activity.
 */
using System;
using ObroMex.Core.Enums;
using ObroMex.Core.IProviders;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace ObroMex.Droid.Provaiders
{
    public class DeviceInfoProvider : IDeviceInfoProvider
    {
        #region IDeviceInfoProvider implementation

        public string GetAppVarsion()
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            // When no activity is on top, the version is an empty string and no package lookup
            // happens.
            return activity != null ? activity.PackageManager.GetPackageInfo(activity.PackageName, 0).VersionName : String.Empty;
        }

        public DeviceOperationSystem GetDeviceOperationSystem()
        {
            return DeviceOperationSystem.Android;
        }

        public string GetAppName()
        {
            return global::Android.App.Application.Context.GetText(Resource.String.ApplicationName);
        }
        #endregion
    }
}
