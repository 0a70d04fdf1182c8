/*
 * Shows the culling-event screen in the main view model's content frame. It inflates the bound
 * layout and hands its date picker to the base class as the start date control.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.Fragment;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true, popBackStack: MvxPopBackStack.Root)]
    [Register(nameof(CullingActionView))]
    public class CullingActionView : BaseActionView<CullingActionViewModel>
    {
        View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // A null parent means the container does not supply the root's layout params; bindings
            // in the layout resolve against this fragment's view model.
            _rootView = this.BindingInflate(Resource.Layout.EventActionCulling, null);
            // StartDateTimeControl is a base-class member; here it points at the culling date
            // picker.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.cullingDate);
            return _rootView;
        }
    }
}
