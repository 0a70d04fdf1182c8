/*
 * Shows the newborn screen in the main view model's content frame. It only inflates the bound
 * layout. It sets no start date control and adds no error targets, so the base class gets neither
 * from this view.
 */
using ObroMex.Core.ViewModels.EventActions;
using MvvmCross.Droid.Support.Fragment;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.Views;
using ObroMex.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.OS;
using Android.Runtime;
using ObroMex.Droid.Utiles;
using Android.Graphics;
using ObroMex.Droid.CustomControls;
using Android.Widget;
using Android.Support.V4.Widget;
using Android.Support.V4.Content;
using ObroMex.Core.Models.Enums.Error;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true, popBackStack: MvxPopBackStack.Root)]
    [Register(nameof(NewBornActionView))]
    public class NewBornActionView : BaseActionView<NewBornActionViewModel>
    {
        View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // All behavior comes from the layout's bindings against this fragment's view model;
            // the null parent keeps the container's layout params off the root.
            _rootView = this.BindingInflate(Resource.Layout.EventActionNewborn, null);

            return _rootView;
        }
    }
}
