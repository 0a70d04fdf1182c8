/*
 * A tab container keyed by T that holds one view model per tab. SelectedTabCommand takes an int,
 * while OnSelectedTabCommand takes a T.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Interfaces
{
    public interface ITabsContainer<T>
    {
        T SelectedTab { get; set; }

        Dictionary<T, IMvxViewModel> Tabs { get;  }

        Task InitTabs();

        MvxAsyncCommand<int> SelectedTabCommand { get; }

        Task OnSelectedTabCommand(T tabId);
    }
}
