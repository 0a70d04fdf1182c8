/*
 * Portrait, single-top settings activity. It loads its layout, limits the bloat field to decimal
 * numbers, and applies a binding set.
 */
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using ObroMex.Core.ViewModels.Setup;
using ObroMex.Droid.CustomControls;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Setup
{
    /// <summary>
    /// SingleTop reuses the instance already on top of the task instead of stacking a new one.
    /// AdjustResize shrinks the window while the soft keyboard is open.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
      LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
      WindowSoftInputMode = SoftInput.AdjustResize)]
    public class SettingsView : MvxAppCompatActivity<SettingsViewModel>
    {
        private CustomEditText _bloat;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.view_settings);
            _bloat = FindViewById<CustomEditText>(Resource.Id.editTxtBloat);
            // Digits and a decimal point only; signs are not accepted.
            _bloat.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;

            BindViewModel();
        }

        private void BindViewModel()
        {

            var set = this.CreateBindingSet<SettingsView, SettingsViewModel>();
            // The set declares no bindings, so applying it binds nothing here.
            set.Apply();
        }
    }
}   
