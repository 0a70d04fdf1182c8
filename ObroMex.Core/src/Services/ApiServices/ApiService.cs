/*
 * Acts as one entry point that hands out each area-specific API client. Each client is resolved
 * from the MvvmCross IoC container the first time its property is read and is then kept in a
 * private field. Callers reach every endpoint group through this one object instead of resolving
 * each client themselves, and no client is resolved until its property is read.
 */
using ObroMex.Core.Interfaces.ApiServices;
using MvvmCross;

namespace ObroMex.Core.Services.ApiServices
{
    public class ApiService : IApiService
    {
        /// <summary>
        /// Backing fields start null and are filled on the first read of the matching property.
        /// Once set, they are never reassigned, so this object keeps the instance it first received
        /// even if the container is registered to give a new instance on each resolve.
        /// </summary>
        private IBranchCardApiService _branchCardApiService;
        private ICardsApiService _cardsApiService;
        private ICowCardApiService _cowCardApiService;
        private IDashboardApiService _dashboardApiService;
        private IEntityApiService _entityApiService;
        private IGroupCardApiService _groupCardApiService;
        private IGroupRoutineApiService _groupRoutineApiService;
        private ILedOperationApiService _ledOperationApiService;
        private IReportsAndListsApiService _reportsAndListsApiService;
        private ISetupApiService _setupApiService;
        private ISireApiService _sireApiService;
        private ISortingApiService _sortingApiService;
        private IWorkingListApiService _workingListApiService;

        /// <summary>
        /// The ?? operator resolves only while the field is null. The assignment expression both
        /// stores and returns the client, so the first read and every later read return the same
        /// reference.
        /// </summary>
        public IBranchCardApiService BranchCard => _branchCardApiService ?? (_branchCardApiService = Mvx.IoCProvider.Resolve<IBranchCardApiService>());
        public ICardsApiService Cards => _cardsApiService ?? (_cardsApiService = Mvx.IoCProvider.Resolve<ICardsApiService>());
        public ICowCardApiService CowCard => _cowCardApiService ?? (_cowCardApiService = Mvx.IoCProvider.Resolve<ICowCardApiService>());
        public IDashboardApiService Dashboard => _dashboardApiService ?? (_dashboardApiService = Mvx.IoCProvider.Resolve<IDashboardApiService>());
        public IEntityApiService Entity => _entityApiService ?? (_entityApiService = Mvx.IoCProvider.Resolve<IEntityApiService>());
        public IGroupCardApiService GroupCard => _groupCardApiService ?? (_groupCardApiService = Mvx.IoCProvider.Resolve<IGroupCardApiService>());
        public IGroupRoutineApiService GroupRoutine => _groupRoutineApiService ?? (_groupRoutineApiService = Mvx.IoCProvider.Resolve<IGroupRoutineApiService>());
        public ILedOperationApiService LedOperation => _ledOperationApiService ?? (_ledOperationApiService = Mvx.IoCProvider.Resolve<ILedOperationApiService>());
        public IReportsAndListsApiService ReportsAndLists => _reportsAndListsApiService ?? (_reportsAndListsApiService = Mvx.IoCProvider.Resolve<IReportsAndListsApiService>());
        public ISetupApiService Setup => _setupApiService ?? (_setupApiService = Mvx.IoCProvider.Resolve<ISetupApiService>());
        public ISireApiService Sire => _sireApiService ?? (_sireApiService = Mvx.IoCProvider.Resolve<ISireApiService>());
        public ISortingApiService Sorting => _sortingApiService ?? (_sortingApiService = Mvx.IoCProvider.Resolve<ISortingApiService>());
        public IWorkingListApiService WorkingList => _workingListApiService ?? (_workingListApiService = Mvx.IoCProvider.Resolve<IWorkingListApiService>());
    }
}
