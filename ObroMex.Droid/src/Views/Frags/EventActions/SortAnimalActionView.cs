/*
 * Fragment for SortAnimalActionViewModel. Each click on the repeat check box scrolls the page's
 * scroll view to the bottom. The click handler posts the scroll to the scroll view's queue on the
 * UI thread, and the handler is detached again in OnDestroyView.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(MainViewModel), 2131230936, true)]
    [Register("SortAnimalActionView")]
    public class SortAnimalActionView : BaseActionView<SortAnimalActionViewModel>
    {

        private View _rootView;
        private ScrollView _scrollView;
        private CheckBox _repeatesForCheckBox;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(2131427588, null);

            _repeatesForCheckBox = _rootView.FindViewById<CheckBox>(2131231424);
            _repeatesForCheckBox.Click += RepeatesForCheckBoxClick;
            return _rootView;
        }

        private void RepeatesForCheckBoxClick(object sender, System.EventArgs e)
        {
            // The scroll view is looked up again on every click; AdjustScrollView reads the result
            // from _scrollView.
            _scrollView = _rootView.FindViewById<ScrollView>(2131231429);
            ((MvvmCross.Droid.Support.V7.AppCompat.MvxAppCompatActivity)this.Context).RunOnUiThread(() =>
            {
                // Posting delays the scroll until pending layout work is done, so the bottom
                // position includes any change the click caused.
                _scrollView.Post(new Java.Lang.Runnable(AdjustScrollView));
            });
        }

        private void AdjustScrollView()
        {
            _scrollView.FullScroll(FocusSearchDirection.Down);
        }


        public override void OnDestroyView()
        {
            // Unsubscribing stops the check box from holding a reference to this fragment after
            // its view is destroyed.
            _repeatesForCheckBox.Click -= RepeatesForCheckBoxClick;
            base.OnDestroyView();
        }


    }
}
