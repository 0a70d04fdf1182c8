/*
 * Shows the general-event screen in the main view model's content frame. It inflates the bound
 * layout, keeps the description auto-complete field, and registers it in the base class's
 * TagForView map under "description", rather than by error type.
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
    [Register(nameof(GeneralEventActionView))]
    public class GeneralEventActionView : BaseActionView<GeneralEventActionViewModel>
    {
        CustomAutoCompleteTextView _descriptionAutoComplete;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var rootView = this.BindingInflate(Resource.Layout.EventActionGeneralEvent, null);
            // The field is kept so AddErrorsAction can register it; the identifier is spelled as
            // the layout defines it.
            _descriptionAutoComplete = rootView.FindViewById<CustomAutoCompleteTextView>(Resource.Id.general_event_descrption);

            return rootView;
        }

        protected override void AddErrorsAction()
        {
            base.AddErrorsAction();
            // Unlike the lambdas in the other views, this stores the field's value at call time,
            // so it captures whatever _descriptionAutoComplete holds when AddErrorsAction runs.
            TagForView.Add("description", _descriptionAutoComplete);
        }
    }
}
