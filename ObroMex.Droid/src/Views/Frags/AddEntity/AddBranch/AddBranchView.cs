/*
 * Shows the add-branch form inside the main content frame and registers its two text inputs under
 * the field names that validation errors use, so the base view can mark the matching input.
 */
using System.Linq.Expressions;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels.AddEntity.Branch;
using ObroMex.Droid.Helpers;
using ObroMex.Droid.Utiles;
using MvvmCross.Base;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.ViewModels;

namespace ObroMex.Droid.Views.Frags.AddEntity.AddBranch
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true, popBackStackMode: MvvmCross.Platforms.Android.Presenters.Attributes.MvxPopBackStack.Close)]
    [global::Android.Runtime.Register("AddBranchView")]
    public class AddBranchView : BaseAddEntityView<AddBranchViewModel>
    {
        private EditText _txtGroupNumber;
        private EditText _txtGroupName;

        protected override int ResId => Resource.Layout.frag_add_branch;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // These lookups already ran in AddErrorsAction during base.OnCreateView. Here they
            // search the same inflated RootView again.
            _txtGroupName = RootView.FindViewById<EditText>(Resource.Id.txtDialogInput);
            _txtGroupNumber = RootView.FindViewById<EditText>(Resource.Id.txtDialogInputNumber);
 
            return RootView;
        }

        protected override void AddErrorsAction()
        {
            // The base call must come first because it creates new ErrorsAction and TagForView
            // dictionaries. Without it, the Add calls below would fail on keys left from an
            // earlier OnCreateView.
            base.AddErrorsAction();
            _txtGroupName = RootView.FindViewById<EditText>(Resource.Id.txtDialogInput);
            _txtGroupNumber = RootView.FindViewById<EditText>(Resource.Id.txtDialogInputNumber);
            TagForView.Add("groupBranchName", _txtGroupName);
            TagForView.Add("groupBranchNumber", _txtGroupNumber);
        }
    }
}
