/*
 * Exposes a read-only view title for working list screens.
 */
namespace ObroMex.Core.ViewModels.WorkingList.Interfaces
{
    public interface IWorkingListViewModel
    {
        string ViewTitle { get; }
    }
}
