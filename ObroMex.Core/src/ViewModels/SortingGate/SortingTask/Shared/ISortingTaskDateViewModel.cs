/*
 * Holds a sorting task's date and a minimum date, both nullable.
 */
using System;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public interface ISortingTaskDateViewModel
    {
        DateTime? MinDate { get; set; }

        DateTime? TaskDate { get; set; }
    }
}
