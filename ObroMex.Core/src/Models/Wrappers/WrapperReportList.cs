/*
 * Holds the rows of a report list with refreshing and swipe-close flags; the list starts empty and
 * the refresh command comes from the owner.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Windows.Input;
using ObroMex.Core.ViewModels.Reports;

namespace ObroMex.Core.Models.Wrappers
{
  public class WrapperReportList : MvxNotifyPropertyChanged
  {
    private List<ReportRowViewModel> _list;
    private bool _closeSwipe;
    private bool _isRefreshing;

    public WrapperReportList(ICommand refreshCommand)
    {
      List = new List<ReportRowViewModel>();
      RefreshCommand = refreshCommand;
    }

    public List<ReportRowViewModel> List
    {
      get => _list;
      // Notifies on every assignment, even of the same value; changes inside the List<T> itself
      // raise nothing, so a new list must be assigned for bindings to update.
      set
      {
        _list = value;
        this.RaisePropertyChanged(() => List);
      }
    }

    public bool CloseSwipe
    {
      get => _closeSwipe;
      // Like List, this raises a notification on each assignment whatever the old value.
      set
      {
        _closeSwipe = value;
        this.RaisePropertyChanged(() => CloseSwipe);
      }
    }

    public bool IsRefreshing
    {
      get => _isRefreshing;
      set
      {
        _isRefreshing = value;
        this.RaisePropertyChanged(() => IsRefreshing);
      }
    }

    public ICommand RefreshCommand { get; set; }
  }
}
