/*
 * Presents the branch members as a single report and keeps the action bar shown after each
 * orientation change.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using ObroMex.Core.Helpers;
using ObroMex.Core.Resources;
using ObroMex.Core.ViewModels.Cards.BranchCard;
using ObroMex.Droid.Helpers;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.Cards.BranchCard
{
    public class BranchMembersView : BaseReportSingleFragment<BranchMembersViewModel>
    {
        protected override int ResId => Resource.Layout.fragment_report_single_branch;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The base call inflates the layout from ResId and sets CurrentRootView.
            return CurrentRootView;
        }

        protected override void ChangeOrientation(Orientation orientation)
        {
            base.ChangeOrientation(orientation);
            // Runs after the base orientation handling, so the action bar is shown again in every
            // orientation.
            ParentActivity.SupportActionBar.Show();
        }
    }
}
