/*
 * Builds the pages of a fragment pager, either from a card or report view model or from a ready
 * list of fragments. With a view model, the constructor checks its runtime type and creates one
 * fragment per child view model, in a fixed order, skipping any child that is null. The pager
 * reads Count and GetItem, so the order of the internal list is the order of the tabs. ClearItems
 * empties that list and tells the pager to ask again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.App;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.ViewModels.Cards.BranchCard;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Core.ViewModels.Cards.GroupCard;
using ObroMex.Core.ViewModels.ExpectedCalving;
using ObroMex.Core.ViewModels.ExpectedCalving.Chart;
using ObroMex.Core.ViewModels.Reports;
using ObroMex.Droid.Views.Frags.Cards.BranchCard;
using ObroMex.Droid.Views.Frags.Cards.CowCards;
using ObroMex.Droid.Views.Frags.Cards.GroupCard;
using ObroMex.Droid.Views.Frags.Reports;
using ObroMex.Droid.Views.Frags.Reports.ExpectedCalving.Chart;
using MvvmCross.Droid.Support.V4;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace ObroMex.Droid.Adapters
{
    public class ViewPagerAdapter : FragmentStatePagerAdapter
    {
        #region Fields

        /// <summary>
        /// Pages in display order, so pager position 0 is element 0. The list constructors replace
        /// the empty list made by the private constructor.
        /// </summary>
        private readonly List<Android.Support.V4.App.Fragment> _views;

        #endregion

        #region Ctors

        private ViewPagerAdapter(FragmentManager fm) : base(fm)
        {
            _views = new List<Android.Support.V4.App.Fragment>();
        }

        /// <summary>
        /// Each case adds up to three tabs in a fixed order, so tab positions depend on which case
        /// matched and which children were null.
        /// </summary>
        public ViewPagerAdapter(FragmentManager fm, IMvxViewModel baseVm) : this(fm)
        {
            switch (baseVm)
            {
                case CowCardViewModel cow:
                    AddTab<CowEventView, CowEventViewModel>(cow.CardEventVm);
                    AddTab<CowChartView, CowChartViewModel>(cow.CardChartVm);
                    AddTab<CowDetailsView, CowDetailsViewModel>(cow.CardDetailsVm);
                    break;
                case GroupCardViewModel group:
                    AddTab<GroupDetailsView, GroupDetailsViewModel>(group.GroupDetailsVm);
                    AddTab<GroupChartView, GroupChartViewModel>(group.GroupChartVm);
                    AddTab<GroupMembersView, GroupMembersViewModel>(group.GroupMembersVm);
                    break;
                case BranchCardViewModel branch:
                    AddTab<BranchDetailsView, BranchDetailsViewModel>(branch.BranchDetailsVm);
                    AddTab<BranchChartView, BranchChartViewModel>(branch.BranchChartVm);
                    AddTab<BranchMembersView, BranchMembersViewModel>(branch.BranchMembersVm);
                    break;
                case ExpectedCalvingViewModel ecVm:
                    AddTab<ExpectedCalvingChartView, ExpectedCalvingChartViewModel>(ecVm.ChartViewModel);
                    AddTab<ReportsView,ReportsViewModel>(ecVm.ReportsVM);
                    break;
                default:
                    // An unmatched view model adds no pages, so Count stays 0.
                    AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak($"Missing ICardViewModel type  {baseVm}");
                    break;
            }
        }

        public ViewPagerAdapter(FragmentManager fm, List<MvxFragment> views) : this(fm)
        {
            // Builds a new list rather than keeping the caller's, so later changes to the caller's
            // list don't reach the pager.
            _views = views.Cast<Android.Support.V4.App.Fragment>().ToList();
        }

        public ViewPagerAdapter(FragmentManager fm, List<IMvxView> views) : this(fm)
        {
            // Cast throws InvalidCastException on the first element that isn't an Android support
            // Fragment.
            _views = views.Cast<Android.Support.V4.App.Fragment>().ToList();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates TView through its public parameterless constructor, binds it to vm and appends
        /// it. A null vm adds nothing and keeps the tab count short.
        /// </summary>
        private void AddTab<TView, TViewModel>(TViewModel vm) where TView : MvxFragment where TViewModel : IMvxViewModel
        {
            if (vm == null)
                return;
            var view = Activator.CreateInstance(typeof(TView)) as TView;
            view.ViewModel = vm;
            _views.Add(view);
        }

        #region Overrides of PagerAdapter

        public override int Count => _views?.Count ?? 0;

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return _views.GetItemInIndex(position, true);
        }

        /// <summary>
        /// Returns -1 when the fragment isn't a page of this adapter.
        /// </summary>
        public int GetIndex(MvxFragment frag)
        {
            return _views.IndexOf(frag);
        }

        public void ClearItems()
        {
            _views.Clear();
            // Makes the pager query Count again, which is now 0.
            NotifyDataSetChanged();
        }

        #endregion

        #endregion
    }
}
