/*
 * Shows the LED settings layout, bound to its view model, in the main content frame. Adding it to
 * the back stack lets Back return to the previous screen.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Settings;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Settings
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true)]
    [Register("LedSettingsView")]
    public class LedSettingsView: BaseFragmentView<LedSettingsViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Runs before the layout is inflated.
            ParentActivity.HideActionBarWithoutLock(true);
            return this.BindingInflate(Resource.Layout.led_settings_layout, null);
        }
    }
}
