/*
 * Checks runtime permissions and, when some are missing, either asks for them or tells the user
 * they were denied. HavePermissons returns true at once below API level 23, or when every
 * permission in the list is granted. Otherwise it returns false, and the answer to any request
 * arrives later through the top activity's permission-result callback, carrying the given request
 * code.
 */
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Content;

using ObroMex.Core.Converters;

using MvvmCross;
using MvvmCross.Platforms.Android;

using Java.Lang;

using Android.Support.V4.App;

namespace ObroMex.Droid.Utiles
{
	public static class PermissionUtil
	{
		public static bool HavePermissons(int requstCode, List<string> onDemandList = null)
		{
			if ((int)Build.VERSION.SdkInt < 23)
			{
				return true;
			}

			// Without a list, the storage read, storage write and Bluetooth permissions are
			// checked.
			var permissions = onDemandList ?? new List<string>()
			{
				Android.Manifest.Permission.ReadExternalStorage,
				Android.Manifest.Permission.WriteExternalStorage,
				Android.Manifest.Permission.Bluetooth
			};

			var currentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

			var plistPermissionNeeded = new List<string>();

			foreach (var permission in permissions)
			{
				if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, permission) != Permission.Granted) 
				{
					plistPermissionNeeded.Add(permission);
				}
			}

			bool isPermmisionNotGrant = plistPermissionNeeded.Any();
			bool shouldShowPermissionRationale = HavePermissionRationale(plistPermissionNeeded).Any();

			if (isPermmisionNotGrant)
			{
				// With request code 0 and no missing permission for which Android advises showing
				// a rationale, a denial dialog is shown instead of a request. Any other code, or
				// any rationale case, requests only the missing permissions.
				if (!shouldShowPermissionRationale && requstCode == 0)
				{
					var alertDialog = new AlertDialog.Builder(currentActivity).Create();
					alertDialog.SetTitle(TextSourceValueConverter.Instance.GetTranslation("PermissionDeniedTitle"));
					alertDialog.SetMessage(TextSourceValueConverter.Instance.GetTranslation("PermissionDeniedMessage"));
					alertDialog.Show();
				}
				else
				{
					ActivityCompat.RequestPermissions(currentActivity, plistPermissionNeeded.ToArray(), requstCode);
				}
			}

			return !isPermmisionNotGrant;
		}

		static IEnumerable<string> HavePermissionRationale(List<string> permission)
		{
			// A null list is treated as empty, so no permission is reported as needing a
			// rationale.
			if(permission == null)
			{
				permission = new List<string>();
			}

			var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			return permission.Where(p => ActivityCompat.ShouldShowRequestPermissionRationale(activity, p)).ToList();
		}
    }
}
