/*
 * Shows the licence screen for EulaViewModel in portrait with a gradient background. It underlines
 * three link labels whose texts come from the view model's TextSource.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.Account;
using ObroMex.Droid.Utiles;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace ObroMex.Droid.Views
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTop,
        WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class EulaView : MvxAppCompatActivity<EulaViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.EulaScreenView);

            AppThemeUtil.AddGradientBackGround(FindViewById(Resource.Id.layout_root));

            // The labels are filled only when a view model is attached; otherwise they keep what
            // the layout gives them. TextSource is read with the fixed keys TermsOfUse,
            // PrivacyPolicy and LicenseAgreement.
            if (ViewModel != null)
            {
                FindViewById<TextView>(Resource.Id.linkTermsUse).TextFormatted = AppThemeUtil.SetUnderlineText(ViewModel.TextSource["TermsOfUse"]);
                FindViewById<TextView>(Resource.Id.linkPrivacyPolicy).TextFormatted = AppThemeUtil.SetUnderlineText(ViewModel.TextSource["PrivacyPolicy"]);
                FindViewById<TextView>(Resource.Id.linkLicenseAgreement).TextFormatted = AppThemeUtil.SetUnderlineText(ViewModel.TextSource["LicenseAgreement"]);
            }
        }
    }
}
