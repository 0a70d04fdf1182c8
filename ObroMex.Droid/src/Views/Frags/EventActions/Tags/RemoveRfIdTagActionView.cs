/*
 * Screen for removing an RFID tag. It inflates its bound layout and passes the start date-time
 * picker to the inherited StartDateTimeControl property, with no NFC animation or dialog handling.
 */
#region

using Android.OS;
using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions.Tags;
using ObroMex.Droid.CustomControls.DateTime;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

#endregion

namespace ObroMex.Droid.Views.Frags.EventActions.Tags
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Android.Runtime.Register(nameof(RemoveRfIdTagActionView))]
    public class RemoveRfIdTagActionView : BaseActionView<RemoveRfIdTagActionViewModel>
    {
        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _rootView = this.BindingInflate(Resource.Layout.RemoveRfIdTagActionView, null);

            // The picker is looked up in the freshly inflated root, so this must follow
            // BindingInflate. The view produced by base.OnCreateView is not the one returned.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.StartDateTime);

            return _rootView;
        }
        
    }
}
