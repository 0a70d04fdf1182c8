/*
 * Shows the LED turn-on screen as a back-stacked fragment and hides the parent activity's action
 * bar. The duration slider's value is copied into the view model by an event handler rather than a
 * binding. The handler is attached in OnCreateView and detached in OnDestroyView, so a recreated
 * view does not leave an older subscription attached.
 */
using Android.Views;
using Android.OS;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using ObroMex.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using Com.Syncfusion.Sfrangeslider;
using ObroMex.Core.ViewModels.LedLightning;
using ObroMex.Droid.CustomControls;

namespace ObroMex.Droid.Views.Frags.LedLightning
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true, PopBackStack = MvxPopBackStack.Inclusive)]
    [global::Android.Runtime.Register("TurnOnLedView")]
    public class TurnOnLedView : BaseFragmentView<TurnOnLedViewModel>
    {
        private View _rootView;
        private CustomSlider _durationSlider;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar(hide: true);

            this._rootView = this.BindingInflate(Resource.Layout.frag_led_lightning_view, null); ;

            _durationSlider = _rootView.FindViewById<CustomSlider>(Resource.Id.ledDurationSlider);
            _durationSlider.ValueChanged += DurationSlider_ValueChanged;

            return this._rootView;
        }

        public override void OnDestroyView()
        {
            // Detached before base teardown to pair with the subscription in OnCreateView.
            // Otherwise the old slider would keep calling into this fragment.
            _durationSlider.ValueChanged -= DurationSlider_ValueChanged;
            base.OnDestroyView();
        }

        private void DurationSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Every slider change writes e.Value straight into LedBlinkDurationViewModel.Value,
            // with no range check here.
            ViewModel.LedBlinkDurationViewModel.Value = e.Value;
        }
    }
}
