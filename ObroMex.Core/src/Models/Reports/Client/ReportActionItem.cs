/*
 * One bindable action cell in a report row. Its command forwards the item itself to the
 * OnRowAction callback.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.Reports.Client
{
    public class ReportActionItem : MvxNotifyPropertyChanged
    {
        private ICommand _actionCommand;
        private string _iconName;
        private bool _isLast;
        /// <summary>
        /// RowNumber, EntityId and AdditionalInfo are plain properties with no change notification,
        /// unlike IconName and IsLast.
        /// </summary>
        public int RowNumber { get; set; }
        
        public int EntityId { get; set; }
        public AdditionalInfo AdditionalInfo { get; set; }

        public ICommand ActionCommand =>
            _actionCommand = _actionCommand ?? new MvxAsyncCommand(OnActionCommand);

        /// <summary>
        /// Passes this item so the callback can read RowNumber, EntityId and AdditionalInfo.
        /// </summary>
        private Task OnActionCommand()
        {
            return OnRowAction(this);
        }

        public Func<ReportActionItem, Task> OnRowAction { get; set; }

        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        public bool IsLast
        {
            get => _isLast;
            set => SetProperty(ref _isLast, value);
        }

    }
}
