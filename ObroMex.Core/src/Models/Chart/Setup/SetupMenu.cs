/*
 * Entry of a chart setup menu: title, icon, colour, the command to run, and whether it is the last
 * entry. These are plain properties that raise no change notifications.
 */
using MvvmCross.ViewModels;
using System.Windows.Input;

namespace ObroMex.Core.Models.Chart.Setup
{
    public class SetupMenu : MvxNotifyPropertyChanged
    {
        public string Title { get; set; }

        public string IconName { get; set; }

        public string Color { get; set; }

        public ICommand Command { get; set; }

        public bool IsLast { get; set; }
    }
}
