/*
 * Represents one pen section of a sorting report, with an id, a header and the section's groups.
 */
using MvvmCross.ViewModels;
using System.Collections.ObjectModel;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingReportPenModel : MvxNotifyPropertyChanged
    {
        #region Private Props
        private string _sortingPenId;
        private string _sortingPenHeader;
        #endregion

        #region Properties
        public string SortingPenId
        {
            get => _sortingPenId;
            set => SetProperty(ref _sortingPenId, value);
        }

        public string SortingPenHeader
        {
            get => _sortingPenHeader;
            set => SetProperty(ref _sortingPenHeader, value);
        }
        /// <summary>
        /// Unlike the id and the header, assigning a new collection here raises no notification.
        /// Items added to or removed from an existing collection are still reported by
        /// ObservableCollection.
        /// </summary>
        public ObservableCollection<SortingReportPenGroupModel> SortingReportPenGroupModelItems { get; set; }
        #endregion
    }
}
