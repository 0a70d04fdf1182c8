/*
 * Shows the group members report: it gives the base report fragment its layout through ResId and
 * returns the root view that the base builds, and after the base handles each orientation change
 * it shows the action bar again.
 */
using Android.OS;
using ObroMex.Core.ViewModels.Cards.GroupCard;

using Android.Views;
using Android.Support.V7.App;

namespace ObroMex.Droid.Views.Frags.Cards.GroupCard
{
    public class GroupMembersView : BaseReportSingleFragment<GroupMembersViewModel>
    {
        protected override int ResId => Resource.Layout.GroupMemberView;
        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return CurrentRootView;
        }
        protected override void ChangeOrientation(Android.Content.Res.Orientation orientation)
        {
            base.ChangeOrientation(orientation);

            ((AppCompatActivity)ParentActivity).SupportActionBar.Show();
        }
        #endregion
    }
}
