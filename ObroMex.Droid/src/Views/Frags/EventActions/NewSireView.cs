/*
 * Shows the new sire form by inflating its layout after the base setup of the action bar and
 * bindings; it assigns no StartDateTimeControl, so the base registers no date error targets for
 * it.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register(nameof(NewSireView))]
    public class NewSireView : BaseActionView<ObroMex.Core.ViewModels.EventActions.NewSireViewModel>
    {
        View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.new_sire_fragment, null);

            return _rootView;
        }
    }
}
