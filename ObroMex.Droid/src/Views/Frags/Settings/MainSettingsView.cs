/*
 * Shows the main settings layout, bound to its view model, in the main content frame. Unlike the
 * other settings screens, it is not added to the back stack.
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
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: false)]
    [Register("MainSettingsView")]
    public class MainSettingsView : BaseFragmentView<MainSettingsViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Runs before the layout is inflated.
            ParentActivity.HideActionBarWithoutLock(true);
            return this.BindingInflate(Resource.Layout.main_settings_view, null);
        }
    }
}
