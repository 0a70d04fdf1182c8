/*
 * Manages the groups added to a sorting task, in the same shape as the animal counterpart. It
 * offers an autocomplete group search and an observable list of wrapped groups with a remove
 * command. Presence and refresh flags, a settable header and hint, and steps to load or clear
 * groups round it out, with texts set per scheduler task type.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.WorkingList.Wrappers;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public interface ISortingTaskAddGroupsViewModel
    {
        string Header { get; set; }

        string Hint { get; set; }

        bool NeedToRefreshGroupItems { get; set; }

        AutoCompleteSearchModel<SearchEntity> GroupIdAutoCompleteSearchModel { get; set; }

        ObservableCollection<GroupItemWrapper<SortingTaskAddGroupsViewModel>> GroupItems { get; set; }

        bool HasGroupItems { get; set; }

        ICommand RemoveGroupCommand { get; }

        Task SetGroups();
        
        void Clear();
        
        void SetTexts(SchedulerTaskType value);
    }
}
