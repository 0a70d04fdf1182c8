/*
 * Hosts a chart setup screen in the main view model's content frame. While it is shown, the action
 * bar is hidden and the drawer is locked closed; teardown restores both. Tapping the setup image
 * opens a dialog menu that shares this fragment's view model. The menu is dismissed when the view
 * model's CloseMenu pushes true through the binding. The image is visible only while
 * ToolbarWrapper.HasMenu is true.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core.ViewModels.Chart;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.ViewModels;
using ObroMex.Droid.Converters;
using Android.Support.V4.App;

namespace ObroMex.Droid.Views.Frags.Charts
{
    [MvxFragmentPresentationAttribute(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("ChartSetupView")]
    public class ChartSetupView : BaseFragmentView<ChartSetupViewModel>
    {
        private View _rootView;
        private ImageView setupImageBtn;
        private ChartSteupMenuAlert _setupMenu;

        private bool _closeMenu;
        public bool CloseMenu
        {
            get => _closeMenu;
            set
            {
                _closeMenu = value;
                // This relies on _setupMenu having been created in OnCreateView. A true value
                // while the menu is hidden only records the flag.
                if (_closeMenu && _setupMenu.IsShow)
                    _setupMenu?.Dismiss();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // This writes the field rather than the property because _setupMenu does not exist yet
            // at this point.
            _closeMenu = true;

            base.OnCreateView(inflater, container, savedInstanceState);

            // The dialog gets the same view model instance, so its actions and this fragment's
            // CloseMenu binding act on shared state.
            _setupMenu = new ChartSteupMenuAlert
            {
                ViewModel = ViewModel
            };

            _rootView = this.BindingInflate(Resource.Layout.charts_setup_view, null);

            setupImageBtn = _rootView.FindViewById<ImageView>(Resource.Id.setupImg);
            // This handler is removed again in OnDestroy.
            setupImageBtn.Click += ShowMenuEvent;

            // Hidden on entry and shown again in OnDestroyView; the two must stay paired.
            ParentActivity.SupportActionBar.Hide();
            ParentActivity.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);

            BindViewModel();

            return _rootView;
        }

        private void BindViewModel()
        {
            var bindingSet = this.CreateBindingSet<ChartSetupView, ChartSetupViewModel>();

            bindingSet.Bind(this)
                      .For(v => v.CloseMenu)
                      .To(vm => vm.CloseMenu);

            bindingSet.Bind(setupImageBtn)
                      .For(v => v.Visibility)
                      .To(vm => vm.ToolbarWrapper.HasMenu)
                      .WithConversion(new BoolToVisibilityValueConverter());

            bindingSet.Apply();
        }

        private void ShowMenuEvent(object sender, EventArgs e)
        {
            var trx = FragmentManager.BeginTransaction();
            _setupMenu.Show(trx, "stupMenu");
            // This marks the menu as open, so that a later true from the view model dismisses it.
            CloseMenu = false;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ParentActivity.SupportActionBar.Show();
            ParentActivity.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeUnlocked);
        }

        public override void OnDestroy()
        {
            setupImageBtn.Click -= ShowMenuEvent;

            // A menu still open here is dismissed so that it does not outlive the fragment.
            if (_setupMenu.IsShow)
                _setupMenu?.Dismiss();

            base.OnDestroy();
            ParentActivity.SupportActionBar.Show();
            ParentActivity.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeUnlocked);
        }
    }
}
