/*
 * Builds the group change screen by inflating its bound layout, passing the date picker to the
 * base class as StartDateTimeControl and keeping the group spinner in a field. AddErrorsAction
 * then links two group errors to that spinner through lambdas that read the field only when
 * called.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using ObroMex.Droid.Utiles;
using MvvmCross.Droid.Support.Fragment;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    /// <summary>
    /// Group change screen: an event date and the target group.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true, popBackStack: MvxPopBackStack.Root)]
    [Register(nameof(ChangeGroupActionView))]
    public class ChangeGroupActionView : BaseActionView<ChangeGroupActionViewModel>
    {
        View _rootView;

        CustomSpinner _changeGroupComobox;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call's returned view is ignored; the bound layout inflated next is what
            // this method returns.
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.EventActionChangeGroup, null);
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.changeGroupDate);
            _changeGroupComobox = _rootView.FindViewById<CustomSpinner>(Resource.Id.changeGroupSelect);
            return _rootView;
        }

        /// <summary>
        /// Both an unselected group and a new group equal to the old one are reported against the
        /// same group spinner.
        /// </summary>
        protected override void AddErrorsAction()
        {
            // The base registrations come first, then this screen adds its own entries.
            base.AddErrorsAction();
            // The lambda reads _changeGroupComobox when invoked, so it returns null until
            // OnCreateView has found the spinner.
            ErrorsAction.Add(ErrorTypes.ChooseChangeGroup, () => _changeGroupComobox);
            ErrorsAction.Add(ErrorTypes.MustDifferentNewOldGroup, () => _changeGroupComobox);
        }
    }
}
