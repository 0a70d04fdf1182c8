/*
 * Loads working list metadata asynchronously as a WorkingListMetaDataModel.
 */
using System.Threading.Tasks;
using ObroMex.Core.Models.WorkingList;

namespace ObroMex.Core.Interfaces
{
    public interface IWorkingListService
    {
        Task<WorkingListMetaDataModel> GetMetaData();
    }
}
