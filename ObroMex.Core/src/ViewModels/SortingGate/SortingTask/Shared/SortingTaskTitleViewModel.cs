/*
 * Binds the task title field to the owner's SortingTaskModel.Comment and revalidates saving
 * whenever the title changes.
 */
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;

using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public class SortingTaskTitleViewModel : MvxNotifyPropertyChanged, ISortingTaskTitleViewModel
    {
        readonly ISortingTaskViewModel _sortingTaskViewModel;
        string _title = "";
        public string Title
        {
            get => _title;
            set
            {
                // Comment is written and saving revalidated only on a real change, before the
                // field is stored. Because the field starts empty, the first SetTitle writes
                // Comment back unless Comment is also empty.
                if (_title != value)
                {
                    _sortingTaskViewModel.SortingTaskModel.Comment = value;
                    _sortingTaskViewModel.ValidateSave();
                }
                SetProperty(ref _title, value);
            }
        }

        public SortingTaskTitleViewModel(ISortingTaskViewModel sortingTaskViewModel)
        {
            _sortingTaskViewModel = sortingTaskViewModel;
        }

        public void SetTitle()
        {
            Title = _sortingTaskViewModel.SortingTaskModel.Comment;
        }
    }
}
