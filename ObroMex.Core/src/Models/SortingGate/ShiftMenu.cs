/*
 * Pairs a shift id, a title and a tint with a command supplied by the owner. These auto-properties
 * raise no change notifications.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Windows.Input;

namespace ObroMex.Core.Models.SortingGate
{
    public class ShiftMenu : MvxNotifyPropertyChanged
    {
        #region Properties
        public int ShiftId { get; set; }
        public string Title { get; set; } 
        public string TintColor { get; set; } 
        #endregion

        #region Commands

        public ICommand Command { get; set; }

        #endregion
    }
}
