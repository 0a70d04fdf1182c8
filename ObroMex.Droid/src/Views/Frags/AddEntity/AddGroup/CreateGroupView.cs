/*
 * Shows the create-group form, with text fields for the group name, number and heat index and a
 * spinner for the branch. On top of the base form, it tells the base class which control belongs
 * to each server field name and each error type, so validation failures appear on the right
 * control. Controls are looked up lazily from RootView and cached, and the cache is reset on each
 * view creation.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.AddEntity.Group;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Object = Java.Lang.Object;

namespace ObroMex.Droid.Views.Frags.AddEntity.AddGroup
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame,
        AddToBackStack = true)]
    [Android.Runtime.Register(nameof(CreateGroupView))]
    public class CreateGroupView : BaseAddEntityView<CreateGroupViewModel>
    {
        private EditText _txtGroupName;

        private EditText _txtGroupNumber;

        private EditText _txtHeatIndex;

        private MvxAppCompatSpinner _brunchGroupComobox;

        /// <summary>
        /// Each property finds its control in RootView on first use and caches it, so RootView must
        /// already be inflated when a property is first read.
        /// </summary>
        public EditText TxtGroupName => _txtGroupName ?? (_txtGroupName = RootView.FindViewById<EditText>(Resource.Id.txtGroupName));

        public EditText TxtGroupNumber => _txtGroupNumber ?? (_txtGroupNumber = RootView.FindViewById<EditText>(Resource.Id.txtGroupNumber));

        public EditText TxtHeatIndex => _txtHeatIndex ?? (_txtHeatIndex = RootView.FindViewById<EditText>(Resource.Id.txtHeatIndex));

        public MvxAppCompatSpinner BrunchGroupComobox => _brunchGroupComobox ?? (_brunchGroupComobox = RootView.FindViewById<MvxAppCompatSpinner>(Resource.Id.cbBranchGroup));

        protected override int ResId => Resource.Layout.view_frg_add_group;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // The cached controls are cleared before the base call, which forces new lookups in
            // the freshly inflated RootView. A recreated view therefore never keeps controls from
            // the previous layout.
            _txtGroupName = null;
            _txtGroupNumber = null;
            _txtHeatIndex = null;
            _brunchGroupComobox = null;
            base.OnCreateView(inflater, container, savedInstanceState);
            return RootView;
        }

        /// <summary>
        /// TagForView maps server field names to controls, while ErrorsAction maps error types to
        /// functions that return a control. Each function calls a lazy property, so the control is
        /// resolved only when the function runs. Several error types share one control; for
        /// example, the four name errors all point at TxtGroupName.
        /// </summary>
        protected override void AddErrorsAction()
        {
            base.AddErrorsAction();
            TagForView.Add("groupName", TxtGroupName);
            TagForView.Add("groupNumber", TxtGroupNumber);
            TagForView.Add("branchName", BrunchGroupComobox);
            TagForView.Add("heatIndexThreshold", TxtHeatIndex);
            ErrorsAction.Add(ErrorTypes.GroupNameNotValid, () => TxtGroupName);
            ErrorsAction.Add(ErrorTypes.GroupNameMaxLength, () => TxtGroupName);
            ErrorsAction.Add(ErrorTypes.IsGroupExistByName, () => TxtGroupName);
            ErrorsAction.Add(ErrorTypes.GroupNameExistByName, () => TxtGroupName);
            ErrorsAction.Add(ErrorTypes.GroupNumberNotValid, () => TxtGroupNumber);
            ErrorsAction.Add(ErrorTypes.GroupNumberMaxLength, () => TxtGroupNumber);
            ErrorsAction.Add(ErrorTypes.GroupNumberExistByName, () => TxtGroupNumber);
            ErrorsAction.Add(ErrorTypes.HeatIndexNotValid, () => TxtHeatIndex);
            ErrorsAction.Add(ErrorTypes.GroupBranchIdNotValid, () => BrunchGroupComobox);
            ErrorsAction.Add(ErrorTypes.GroupBranchExistById, () => BrunchGroupComobox);
            ErrorsAction.Add(ErrorTypes.GroupBranchByIdAgainstScenarioByAgainstScenario, () => BrunchGroupComobox);
        }
    }
}
