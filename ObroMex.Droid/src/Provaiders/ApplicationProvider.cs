/*
 * Carries out app-level actions for the shared core on Android: ending the process, hiding or
 * showing the soft keyboard, opening a URL in another app, guessing whether it runs on an
 * emulator, and driving the side menu. Most methods look up the current top activity through the
 * MvvmCross IoC container at call time, so they act on whichever activity is in front. Errors in
 * the keyboard and browser calls go to the resolved log service instead of reaching the caller.
 */
using ObroMex.Core.IProviders;
using ObroMex.Droid.Views;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.UI;
using System;
using ObroMex.Core.Interfaces;

namespace ObroMex.Droid.Provaiders
{
    public class ApplicationProvider : IApplicationProvider
    {
        public void TerminateApplication()
        {
            // Ends the app by killing its own process id rather than finishing activities.
            global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
        }

        public void HideKeyBoard()
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            // Without a focused view there is no window token to target, so the call is skipped.
            if (activity?.CurrentFocus == null)
                return;

            try
            {
                var inputMethodManager = (global::Android.Views.InputMethods.InputMethodManager)activity.GetSystemService(global::Android.Content.Context.InputMethodService);

                // NotAlways hides the keyboard unless it was opened with the forced flag.
                inputMethodManager.HideSoftInputFromWindow(activity.CurrentFocus.WindowToken,
                                global::Android.Views.InputMethods.HideSoftInputFlags.NotAlways);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
        }

        public void ShowKeyBoard()
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            if (activity?.CurrentFocus == null)
                return;

            try
            {
                var inputMethodManager = (global::Android.Views.InputMethods.InputMethodManager)activity.GetSystemService(global::Android.Content.Context.InputMethodService);
                // Implicit marks the request as not explicitly made by the user.
                inputMethodManager.ShowSoftInput(activity.CurrentFocus, global::Android.Views.InputMethods.ShowFlags.Implicit);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
        }

        public void OpenWebBrowser(string url)
        {
            try
            {
                var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(url));
                // NewTask is needed because the activity is started from the application context
                // rather than from an activity.
                intent.AddFlags(global::Android.Content.ActivityFlags.NewTask);
                global::Android.App.Application.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
        }

        public bool CheckIfSimulator()
        {
            var fingerprint = global::Android.OS.Build.Fingerprint;
            if (fingerprint != null)
            {
                // Plain substring match, so any fingerprint containing "generic" counts as a
                // simulator, and a null fingerprint is treated as a real device.
                if (fingerprint.Contains("vbox") || fingerprint.Contains("generic"))
                    return true;
            }
            return false;
        }

        public void CloseSideBarMenu()
        {
            // The cast gives null when the top activity is not a MainView, and the call is then
            // skipped.
            var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as MainView;
            topActivity?.CloseSideBarMenu();
        }

        public void OpenSideBarMenu()
        {
            var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as MainView;
            topActivity?.OpenSideBarMenu();
        }

        public void ToggleSideBarMenu()
        {
            var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as MainView;
            topActivity?.ToggleSideBarMenu();
        }
    }
}
