/*
 * Shows the pseudo-localization setup screen in the main activity's content frame and limits its
 * bloat field to decimal numbers.
 */
using Android.Runtime;
using Android.Text;
using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Setup;
using ObroMex.Droid.CustomControls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Setup
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register(nameof(PseudoLocalizationView))]
    public class PseudoLocalizationView : BaseFragmentView<PsuedoLocalizationViewModel>
    {
        #region FILED
        private View _rootView;
        private CustomEditText _bloat;
        #endregion



        #region METHOD

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBarWithoutLock(true);
            _rootView = this.BindingInflate(Resource.Layout.view_psuedo_localization, null);
            // The field is looked up only after inflation. If the layout has no editTxtBloat view,
            // the lookup yields null and the next line throws.
            _bloat = _rootView.FindViewById<CustomEditText>(Resource.Id.editTxtBloat);
            // ClassNumber with NumberFlagDecimal accepts digits and one decimal point, such as
            // 1.5. NumberFlagSigned is not set, so a minus sign is refused.
            _bloat.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            
            return _rootView;
        }

        #endregion
    }
}
