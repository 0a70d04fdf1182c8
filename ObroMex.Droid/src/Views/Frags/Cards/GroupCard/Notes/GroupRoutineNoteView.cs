/*
 * Hosts the group routine notes screen as a fragment with the action bar hidden from creation
 * until destruction. Bindings push the view model's delete dialog model and the add-groups model's
 * HasAnimalItems flag into setters. These setters open a delete dialog or change the hint of the
 * groups field. A one-shot global layout listener on the scroll view lays a blocker over the
 * content for view-only users once layout has happened.
 */
namespace ObroMex.Droid.Views.Frags.Cards.GroupCard.Notes
{
    using System.Timers;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using CustomControls;
    using ObroMex.Core.Models.Notes;
    using ObroMex.Core.ViewModels;
    using ObroMex.Core.ViewModels.Cards.GroupCard.Notes;
    using ObroMex.Core.ViewModels.WorkingList.Dialogs;
    using ObroMex.Droid.CustomControls.Dialogs.WorkingList;
    using MvvmCross;
    using MvvmCross.Base;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;

    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("GroupRoutineNoteView")]
    public class GroupRoutineNoteView : BaseFragmentView<GroupRoutineNoteViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {
        #region private members

        private View _rootView;
        private CustomAutoCompleteTextView _groupsAutoComplete;
        private DeleteDialog _deleteDialog;
        private DeleteDialogViewModel _deleteDialogViewModel;
        private ScrollView _mainLayout;
        private bool _hasAnimalItems;

        #endregion

        #region public members

        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get => _deleteDialogViewModel;
            set
            {
                _deleteDialogViewModel = value;
                // A null model or a TaskId of 0 leaves any open dialog untouched. Otherwise the
                // previous dialog is dismissed first, so one delete dialog at a time is shown
                // under the tag deleteNoteDialog.
                if (_deleteDialogViewModel != null && _deleteDialogViewModel.TaskId != 0)
                {
                    _deleteDialog?.Dismiss();
                    _deleteDialog = new DeleteDialog
                    {
                        ViewModel = _deleteDialogViewModel
                    };
                    _deleteDialog.Show(FragmentManager.BeginTransaction(), "deleteNoteDialog");
                }
            }
        }

        public bool HasAnimalItems
        {
            get => _hasAnimalItems;
            set
            {
                _hasAnimalItems = value;
                SetHint();
            }
        }

        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Paired with showing the action bar again in OnDestroy.
            ParentActivity.HideActionBar(true);

            _rootView = this.BindingInflate(Resource.Layout.group_routine_view_notes_lay, null);
            _groupsAutoComplete = _rootView.FindViewById<CustomAutoCompleteTextView>(Resource.Id.groupsAutoComplete);
            _mainLayout = _rootView.FindViewById<ScrollView>(Resource.Id.mainScrollView);
            // Defers the view-only check until the first layout pass of the scroll view.
            _mainLayout.ViewTreeObserver.AddOnGlobalLayoutListener(this);

            BindViewModel();

            return _rootView;
        }

        public void OnGlobalLayout()
        {
            // The listener removes itself first, so the blocker is added at most once even though
            // layout passes repeat.
            _mainLayout.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            if (ViewModel.IsViewOnlyUser)
            {
                AddBlocker(_mainLayout, _rootView.Context);
            }
        }

        private void BindViewModel()
        {
            MvxFluentBindingDescriptionSet<GroupRoutineNoteView, GroupRoutineNoteViewModel> set =
                this.CreateBindingSet<GroupRoutineNoteView, GroupRoutineNoteViewModel>();
            set.Bind(this).For(v => v.DeleteDialogViewModel)
                .To(vm => vm.DeleteDialogViewModel);

            // Binds through the nested GroupRoutineNotesAddGroupsViewModel path, and each new
            // value refreshes the hint.
            set.Bind(this).For(v => v.HasAnimalItems).To(vm => vm.GroupRoutineNotesAddGroupsViewModel.HasAnimalItems);

            set.Apply();
        }

        public override void OnDestroy()
        {
            // Restores the action bar hidden in OnCreateView before the base teardown runs.
            ParentActivity.HideActionBar(false);
            base.OnDestroy();
        }

        private void SetHint()
        {
            // The flag is read from the nested view model, not from the field. If that model is
            // null, the hint is left as it was. For example, true gives the
            // GroupRoutineNote_SelectGroup text followed by three dots, and false gives the
            // Group_Notes text.
            if (ViewModel.GroupRoutineNotesAddGroupsViewModel != null)
            {
                string hint = ViewModel.GroupRoutineNotesAddGroupsViewModel.HasAnimalItems ? $"{ViewModel.TextSource["GroupRoutineNote_SelectGroup"]}..." : ViewModel.TextSource["Group_Notes"];
                _groupsAutoComplete.Hint = hint;
            }
        }
    }
}
