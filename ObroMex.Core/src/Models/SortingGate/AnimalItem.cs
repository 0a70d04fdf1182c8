/*
 * Describes one animal in a sorting-gate list: display fields, a sorting reason, colors and a
 * command that hands the item back to whoever set SelectedAnimalAction. The auto-properties raise
 * no change notifications even though the class derives from MvxNotifyPropertyChanged.
 */
using ObroMex.Core.Enums;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Windows.Input;

namespace ObroMex.Core.Models.SortingGate
{
    public class AnimalItem : MvxNotifyPropertyChanged
    {
        #region Fields

        private ICommand _showAnimalDialogCommand;

        #endregion

        #region Properties

        public int? EntityId { get; set; }
        public string AnimalId { get; set; }
        public string AnimalName { get; set; }
        public AnimalSortedStatus AnimalSortedStatus { get; set; }
        public string AnimalGroup { get; set; }
        public string DimAge { get; set; } 
        public string LactationStatus { get; set; }
        public string SortingComment { get; set; }
        public bool SortedBeforeEnteringPlan { get; set; }
        public string SortedTime { get; set; }
        public SortingReasonModel AnimalSortingReason { get; set; }

        public string AnimalItemTextColor { get; set; }
        public string AnimalItemColor { get; set; }
        /// <summary>
        /// Defaults to true, so a new item allows deletion unless this is turned off.
        /// </summary>
        public bool EnableDelete { get; set; } = true;
        #endregion

        #region  Action

        public Action<AnimalItem> SelectedAnimalAction { get; set; }
        #endregion

        #region Commands

        /// <summary>
        /// The command is built on the first read and cached. The lambda reads SelectedAnimalAction
        /// when it runs, so an action set later is still called, and a null action makes execution
        /// do nothing.
        /// </summary>
        public ICommand ShowAnimalDialogCommand => _showAnimalDialogCommand ?? (_showAnimalDialogCommand = new MvxCommand(() => { SelectedAnimalAction?.Invoke(this);}));

        #endregion
    }
}
