/*
 * Builds the screen for removing a tag: it runs the base view creation, inflates its layout bound
 * to the view model, and gives the base action view the start date picker.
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
    /// <summary>
    /// The screen is placed in the main content frame, and true adds it to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Android.Runtime.Register(nameof(RemoveRenrevelTagActionView))]
    public class RemoveRenrevelTagActionView : BaseActionView<RemoveRenrevelTagActionViewModel>
    {
        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the inflated layout is what this method returns.
            base.OnCreateView(inflater, container, savedInstanceState);

            _rootView = this.BindingInflate(Resource.Layout.RemoveRenrevelTagActionView, null);

            // Without an NFC scan, this screen sets only the start date control that the base
            // class needs.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.StartDateTime);

            return _rootView;
        }
    }
}
