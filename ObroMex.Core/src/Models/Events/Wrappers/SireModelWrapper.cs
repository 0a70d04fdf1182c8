/*
 * Sire row for display: an id, title and value strings and report action items; it extends
 * MvxNotifyPropertyChanged, but its auto-properties raise no change events.
 */
using ObroMex.Core.Models.Reports.Client;
using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Events.Wrappers
{
    public class SireModelWrapper : MvxNotifyPropertyChanged
    {
        public int Id { get; set; }

        public string DisplayTitle { get; set; }

        public string DisplayValue { get; set; }

        public List<ReportActionItem> ActionItems { get; set; }
    }
}
