/*
 * Shows the group routine events list as a fragment in MainViewModel's content frame, added to the
 * back stack. The code builds no binding set, so anything shown comes from bindings declared
 * inside the inflated layout. The parent activity's action bar is hidden when the view is created
 * and restored in OnDestroy.
 */
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.GroupRoutineEvents;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.GroupRoutineEvents
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true, PopBackStack = MvxPopBackStack.Inclusive)]
    [global::Android.Runtime.Register("GroupRoutineEventsListViewModel")]
    public class GroupRoutineEventsListView : BaseFragmentView<GroupRoutineEventsListViewModel>
    {
        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            ParentActivity.HideActionBar(hide: true);

            this._rootView = this.BindingInflate(Resource.Layout.frag_group_routine_events_list_view, null);

            return this._rootView;
        }

        public override void OnDestroy()
        {
            // Pairs with the hide call in OnCreateView so later screens get the action bar back.
            ParentActivity.HideActionBar(hide: false);
            base.OnDestroy();
        }
    }
}
