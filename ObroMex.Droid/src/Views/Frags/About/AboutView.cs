/*
 * Shows the about screen in the main content frame and hides the host activity's action bar while
 * it is visible. OnCreateView inflates the bound layout, caches the plan layout and the
 * suspended-notice text view, and then binds three view-model flags to view properties. Each
 * property setter applies its flag to the layout at once. The views must be cached before the
 * bindings are applied, because applying them can push the current values into those setters
 * straight away. Suspended mode shows a translated title and message in two typefaces.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Converters;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.About;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.About
{
    [MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.content_frame, addToBackStack: true)]
    [Register("AboutView")]
    public class AboutView : BaseFragmentView<AboutViewModel>
    {
        /// <summary>
        /// Kept so the third-party setter can look up its layout each time it is set.
        /// </summary>
        private View _rootView;

        /// <summary>
        /// Assigned in OnCreateView before binding, because the IsAppPlansListVertical setter uses
        /// it without a check.
        /// </summary>
        private LinearLayout _applicationPlanLayout;
        private TextView _txtSuspended;
        private bool _isAppPlansListVertical;
        private bool _isSuspended;
        private bool _isThridPartyNeeded;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Hidden here, hidden again in OnResume and shown again in OnPause.
            this.ParentActivity.HideActionBar(true);

            // The null parent means the inflated tree is not attached here; it is returned to the
            // framework as the fragment view.
            _rootView = this.BindingInflate(Resource.Layout.about_view, null);

            _applicationPlanLayout = _rootView.FindViewById<LinearLayout>(Resource.Id.about_top_layout);
            _txtSuspended = _rootView.FindViewById<TextView>(Resource.Id.txtSuspended);
            
            // Called only after both views are cached, since the initial binding values reach
            // setters that use them.
            BindViewModel();

            return this._rootView;
        }

        private void BindViewModel()
        {
            var bindingSet = this.CreateBindingSet<AboutView, AboutViewModel>();

            // Each binding targets a view property whose setter updates the UI rather than storing
            // the value only.
            bindingSet.Bind(this).For(v => v.IsSuspended).To(vm => vm.IsSuspended);
            bindingSet.Bind(this).For(v => v.IsThridPartyNeeded).To(vm => vm.IsThridPartyNeeded);
            bindingSet.Bind(this).For(v => v.IsAppPlansListVertical).To(vm => vm.IsAppPlansListVertical);

            bindingSet.Apply();
        }

        #region Bindable Properties

        public bool IsAppPlansListVertical
        {
            get => this._isAppPlansListVertical;
            set
            {
                _isAppPlansListVertical = value;
                // True stacks the plan entries top to bottom; false lays them out side by side.
                _applicationPlanLayout.Orientation = _isAppPlansListVertical ? Orientation.Vertical : Orientation.Horizontal;
            }
        }

        public bool IsSuspended
        {
            get => _isSuspended;
            set
            {
                _isSuspended = value;
                SetSuspendedMode();
            }
        }

        public bool IsThridPartyNeeded
        {
            get => _isThridPartyNeeded;
            set
            {
                // Looked up on every set rather than cached in OnCreateView.
                var llThridPartyLayout = _rootView.FindViewById<LinearLayout>(Resource.Id.ll_third_party_software);

                _isThridPartyNeeded = value;

                if (this._isThridPartyNeeded)
                {
                    llThridPartyLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    llThridPartyLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns early until the text view is cached. When not suspended, it hides and clears the
        /// view so no old notice stays behind.
        /// </summary>
        private void SetSuspendedMode()
        {
            if (_txtSuspended == null)
                return;

            if (!_isSuspended)
            {
                _txtSuspended.Visibility = ViewStates.Gone;
                _txtSuspended.Text = null;
                return;
            }       

            var title = TextSourceValueConverter.Instance.GetTranslation("AboutView_SuspendedTitle");
            var content = TextSourceValueConverter.Instance.GetTranslation("AboutView_SuspendedMessage");
            // Title and message are joined by one space. For example, a 9-character title and a
            // 15-character message give 25 characters: the bold span covers 0 to 9, and the thin
            // span covers 9 to 25, including the space.
            var styledContent = new SpannableStringBuilder($"{title} {content}");
            var guardianSansBold = Typeface.CreateFromAsset(Application.Context.Assets, "Fonts/GuardianSans-Bold.otf");
            var guardianSansThin = Typeface.CreateFromAsset(Application.Context.Assets, "Fonts/GuardianSans-Thin.otf");

            // ExclusiveExclusive keeps each span from growing over text inserted at its edges.
            styledContent.SetSpan(new CustomTypefaceSpan(guardianSansBold), 0, title.Length, SpanTypes.ExclusiveExclusive);
            styledContent.SetSpan(new CustomTypefaceSpan(guardianSansThin), title.Length, styledContent.Length(), SpanTypes.ExclusiveExclusive);

            _txtSuspended.Visibility = ViewStates.Visible;
            _txtSuspended.TextFormatted = styledContent;
        }

        public override void OnResume()
        {
            base.OnResume();

            this.ParentActivity.HideActionBar(true);
        }

        /// <summary>
        /// Restores the action bar so the next screen is not left without it.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            this.ParentActivity.HideActionBar(false);
        }
    }
}
