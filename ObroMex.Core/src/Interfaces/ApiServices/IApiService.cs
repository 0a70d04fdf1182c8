/*
 * Gives callers one entry point to the per-area API services. Each property exposes one endpoint
 * group, such as branch cards, dashboard, sorting or working lists, so a caller reaches every
 * group through a single object.
 */
namespace ObroMex.Core.Interfaces.ApiServices
{
    public interface IApiService
    {
        IBranchCardApiService BranchCard { get; }

        ICardsApiService Cards { get; }

        ICowCardApiService CowCard { get; }

        IDashboardApiService Dashboard { get; }

        IEntityApiService Entity { get; }

        IGroupCardApiService GroupCard { get; }

        IGroupRoutineApiService GroupRoutine { get; }

        ILedOperationApiService LedOperation { get; }

        IReportsAndListsApiService ReportsAndLists { get; }

        ISetupApiService Setup { get; }

        ISireApiService Sire { get; }

        ISortingApiService Sorting { get; }

        IWorkingListApiService WorkingList { get; }
    }
}
