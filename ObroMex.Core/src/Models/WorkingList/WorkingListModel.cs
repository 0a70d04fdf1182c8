/*
 * A named working list built from its API model. A missing id becomes 0, and each API setting
 * becomes one WorkingListItemModel in the same order. Settings must not be null, and the
 * constructor never sets DeleteDialogDialog.
 */
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Models.WorkingList.ApiModels;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;

namespace ObroMex.Core.Models.WorkingList
{
    public class WorkingListModel
    {
        public WorkingListModel(WorkingListApiModel apiModel)
        {
            Id = apiModel.Id ?? 0;
            Name = apiModel.WorkingListName;
            Items = apiModel.Settings
                .Select(apiItem => new WorkingListItemModel(apiItem))
                .ToList();
        }

        public int Id { get; set; }
        public string Name { get; set; }

        public List<WorkingListItemModel> Items { get; set; }

        public DeleteDialogViewModel DeleteDialogDialog { get; set; }
    }
}
