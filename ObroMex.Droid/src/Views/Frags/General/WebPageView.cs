/*
 * Fragment for WebPageViewModel, presented in the MainViewModel host container. It inflates a
 * bound layout, hides the parent activity's action bar with HideActionBarWithoutLock, configures
 * the web view's settings, empties the options menu, and binds the fragment's Title to the view
 * model's Title.
 */
using System.Linq.Expressions;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.Infra;
using ObroMex.Core.ViewModels;
using ObroMex.Core.Models.Events;
using ObroMex.Core.ViewModels.General;
using ObroMex.Droid.CustomControls;

namespace ObroMex.Droid.Views.Frags.General
{
    [MvxFragmentPresentation(typeof(MainViewModel), 2131230936, true)]
    [Register("WebPageView")]
    public class WebPageView : BaseFragmentView<WebPageViewModel>
    {
        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(2131427643, null);
            ParentActivity.HideActionBarWithoutLock();
            var webView = _rootView.FindViewById<Android.Webkit.WebView>(2131231577);
            // JavaScript is turned on. Overview mode together with a wide viewport zooms the page
            // out so its width fits the view.
            webView.Settings.JavaScriptEnabled = true;

            webView.Settings.LoadWithOverviewMode = true;

            webView.Settings.UseWideViewPort = true;


            // Opting into the options menu is what makes OnCreateOptionsMenu run for this
            // fragment, and that method then empties the menu.
            HasOptionsMenu = true;
            BindViewModel();
            return _rootView;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Clearing removes items that were already added to the shared menu, so none of them
            // show while this page is open.
            menu.Clear();
        }
        private void BindViewModel()
        {
            var set = this.CreateBindingSet<WebPageView, WebPageViewModel>();
            // Binding the fragment's Title to the view model keeps the two in step, so Title
            // changes in the view model appear here.
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            set.Apply();
        }
    }
}
