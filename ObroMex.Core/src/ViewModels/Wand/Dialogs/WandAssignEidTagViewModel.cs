/*
 * Dialog for assigning a wand-read EID tag number to an animal, built on the shared tag-assignment
 * base view model. Setting EidTagNumber also writes the base TagNumber, so the constructor's
 * single assignment fills both.
 */
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Wand;
using ObroMex.Core.Models.Wand.WandReaders;
using ObroMex.Core.Resources;
using System;
using System.Threading.Tasks;

namespace ObroMex.Core.ViewModels.Wand.Dialogs
{
    public class WandAssignEidTagViewModel : WandAssignTagBaseViewModel
    {
        private string _eidTagNumber;

        public string EidTagNumber
        {
            get => _eidTagNumber;
            set
            {
                TagNumber = value;
                SetProperty(ref _eidTagNumber, value);
            }
        }

        public WandAssignEidTagViewModel(string eidTagNumber, WandReader wandReader, Func<WandResultReportItem, bool, Task> addWandResultReportItemAction) : base(wandReader, addWandResultReportItemAction)
        {
            EidTagNumber = eidTagNumber;
        }

        /// <summary>
        /// Must be awaited after construction. It sets title, icon and colour, sets up the base for
        /// RfId tags and loads the animal search model, and clears IsLoading in finally even if
        /// loading throws.
        /// </summary>
        public async Task InitializeViewModel()
        {
            IsLoading = true;
            try
            {
                Title = TextSource["WandAction_AssignEid"];
                IconName = "tag_assign";
                ItemColor = "#FFFFFF";
                Initialize(TagType.RfId);
                await InitAnimalCompleteSearchModel();
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
