/*
 * Launch splash activity: it starts crash reporting, turning it on only outside dev mode, enables
 * vector drawable support, makes sure MvvmCross setup has run before base.OnCreate, and shows the
 * splash layout. Any push payload in the launching or redelivered intent is stored in the app
 * repository. The network-error dialog is created on create and resume and destroyed on pause and
 * destroy, and NoHistory keeps the splash out of the back stack.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels;
using ObroMex.Droid.CustomControls.Dialogs;
using ObroMex.Droid.Utiles;
using Mindscape.Raygun4Net;
using MvvmCross;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views
{
    [Activity(LaunchMode = LaunchMode.SingleTop
            , NoHistory = true)]
    [MvxActivityPresentation]
    public class SplashView : MvxAppCompatActivity<SplashViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Runs on every create; crash reporting is attached only when the app is not in dev
            // mode.
            RaygunClient.Initialize("YOUR_RAYGUN_API_KEY");

            if (!AppConsts.IsDevMode())
            {
                RaygunClient.Current.AttachCrashReporting();
            }
            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;


            NetworkErrorDialog.Instance.CreateDialog(this);
            // Must finish before base.OnCreate, which depends on MvvmCross being set up.
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();

            base.OnCreate(bundle);
            SetContentView(Resource.Layout.splash);

            // Handles the intent that launched this activity; later ones arrive through
            // OnNewIntent.
            SetPushModel(Intent);
        }

        protected override void OnResume()
        {
            NetworkErrorDialog.Instance.CreateDialog(this);
            base.OnResume();
        }

        protected override void OnPause()
        {
            NetworkErrorDialog.Instance.DestroyView();
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            NetworkErrorDialog.Instance.DestroyView();
            base.OnDestroy();
        }

        /// <summary>
        /// Reached when SingleTop reuses the splash instance already on top.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            SetPushModel(intent);
            base.OnNewIntent(intent);
        }

        private void SetPushModel(Intent intent)
        {
            // The extra holds JSON; a null or empty string leaves the repository unchanged.
            var pushModelStr = intent.GetStringExtra("PushNotificationModel");

            if (!string.IsNullOrEmpty(pushModelStr))
            {
                PushNotificationModel pushModel = JsonHelper.DeSerializerResponse<PushNotificationModel>(pushModelStr);
                Mvx.IoCProvider.Resolve<IAppRepository>().CurrentPushModel = pushModel;
            }
        }
    }
}
