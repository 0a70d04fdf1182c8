/*
 * Lists a group's notes on a gradient background, with the title bound from the view model and an
 * always-visible add button in the action bar that runs the view model's add-note command.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Cards.GroupCard.Notes;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Cards.GroupCard.Notes
{
    /// <summary>
    /// Presented inside the content frame of MainViewModel's view.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register(nameof(NotesListView))]
    public class NotesListView : BaseFragmentView<NotesListViewModel>
    {
        #region Members

        private View _rootView;

        #endregion

        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _rootView = this.BindingInflate(Resource.Layout.notes_list_view, null);

            AppThemeUtil.AddGradientBackGround(_rootView);

            // Without this flag, the options menu callbacks below are not called for this
            // fragment.
            HasOptionsMenu = true;

            BindViewModel();

            return _rootView;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The search action is already in the menu and is hidden on this screen.
            menu.FindItem(Resource.Id.action_search).SetVisible(false);

            // Id 1 is the value that OnOptionsItemSelected checks; the empty title leaves only the
            // icon, tinted white and always shown.
            var addButton = menu.Add(0, 1, 0, string.Empty);
            addButton.SetIcon(Resource.Drawable.add_oval_icon);
            addButton.Icon.SetTint(AppThemeUtil.GetAppColor("#FFFFFF"));
            addButton.SetShowAsActionFlags(ShowAsAction.Always);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The add button made in OnCreateOptionsMenu (item id 1) opens a new note.
            if (item.ItemId == 1)
            {
                ViewModel.AddNoteCommand.Execute(null);
            }

            return base.OnOptionsItemSelected(item);
        }
        #endregion

        #region Binding

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<NotesListView, NotesListViewModel>();
            // Title is inherited, because this view declares no member by that name.
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);

            set.Apply();
        }
        #endregion
    }
}
