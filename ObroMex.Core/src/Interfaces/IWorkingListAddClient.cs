/*
 * A client that receives a working list item to add or to edit.
 */
using ObroMex.Core.Models.WorkingList;

namespace ObroMex.Core.Interfaces
{
    public interface IWorkingListAddClient
    {
        void AddItem(WorkingListItemModel workingListItem);

        void EditItem(WorkingListItemModel workingListItem);
    }
}
