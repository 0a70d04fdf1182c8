/*
 * Entry activity of the app, using the splash theme while MvvmCross starts up. NoHistory keeps it
 * out of the back stack once the next screen opens.
 */
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Views;
using Android.App;
using Android.Content.PM;

namespace ObroMex.Droid.Views
{
    [Activity(
         MainLauncher = true,
         NoHistory = true,
         Theme = "@style/MyTheme.Splash",
         LaunchMode = LaunchMode.SingleTop,
         Icon = "@drawable/app_icon",
         ScreenOrientation = ScreenOrientation.Portrait)]
    public class LaunchScreen : MvxSplashScreenActivity
    {
        public LaunchScreen()
            : base(0)
        {
        }
    }
}
