/*
 * Holds a sorting task title, with SetTitle to assign it.
 */
namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public interface ISortingTaskTitleViewModel
    {
        string Title { get; set; }

        void SetTitle();
    }
}
