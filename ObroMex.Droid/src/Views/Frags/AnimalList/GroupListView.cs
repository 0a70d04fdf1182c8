/*
 * Shows a group list in the main content frame using the same base-fragment pattern: the layout
 * comes from ResId, and Title, Items and CurrentItemIndex are bound after the base OnCreateView
 * runs. It also takes part in the options menu. It hides the favorites star and adds an icon-only
 * action that runs the view model's NavigateToNotesCommand when tapped.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.AnimalList;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.AnimalList
{
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.content_frame)]
    [Register("GroupListView")]
    public class GroupListView : BaseReportListFragment<GroupListViewModel>
    {
        /// <summary>
        /// Item id given to the added menu entry and matched in OnOptionsItemSelected.
        /// </summary>
        private const int GROUP_NOTES_ACTION = 1;

        protected override int ResId => Resource.Layout.list_layout_header;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            BindViewModel();
            // Without this flag, OnCreateOptionsMenu is not called for this fragment.
            HasOptionsMenu = true;

            return CurrentRootView;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The star item comes from the menu already inflated before this fragment adds to it.
            menu.FindItem(Resource.Id.star_favorites).SetVisible(false);

            // An empty title leaves only the icon set below.
            var item = menu.Add(0, GROUP_NOTES_ACTION, 0, string.Empty);

            item.SetIcon(Resource.Drawable.ic_global_history);
            // The icon is tinted with the color AppThemeUtil returns for that hex value.
            item.Icon.SetTint((int) AppThemeUtil.GetAppColor("#FFFFFF"));
            // Always keeps the action in the bar rather than in the overflow menu.
            item.SetShowAsActionFlags(ShowAsAction.Always);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Other ids skip the command, and every selection still reaches the base handler.
            if (item.ItemId == GROUP_NOTES_ACTION)
            {
                ViewModel.NavigateToNotesCommand.Execute(null);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void BindViewModel()
        {
            var bindingSet = this.CreateBindingSet<GroupListView, GroupListViewModel>();

            bindingSet.Bind(this).For(v => v.Title).To(vm => vm.Title);
            bindingSet.Bind(this).For(v => v.Items).To(vm => vm.Items);
            bindingSet.Bind(this).For(v => v.CurrentItemIndex).To(vm => vm.CurrentItemIndex);

            bindingSet.Apply();
        }
    }
}
