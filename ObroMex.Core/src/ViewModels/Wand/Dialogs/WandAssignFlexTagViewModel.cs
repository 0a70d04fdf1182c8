/*
 * A wand dialog that assigns a flex tag number to an animal. It is built with the tag number,
 * keeps that number in the base TagNumber, and selects the Renrevel tag type. The base class then
 * handles the animal search and the pairing.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.Wand;
using ObroMex.Core.Models.Wand.WandReaders;

namespace ObroMex.Core.ViewModels.Wand.Dialogs
{
    public class WandAssignFlexTagViewModel : WandAssignTagBaseViewModel
    {
        private string _flexTagNumber;

        public string FlexTagNumber
        {
            get => _flexTagNumber;
            set
            {
                // TagNumber is written as well because the base OnAssign pairs TagNumber, not
                // FlexTagNumber. Setting FlexTagNumber therefore keeps both values equal.
                TagNumber = value;
                SetProperty(ref _flexTagNumber, value);
            }
        }

        public WandAssignFlexTagViewModel(string flexTagNumber, WandReader wandReader,
            Func<WandResultReportItem, bool, Task> addWandResultReportItemAction) : base(wandReader,
            addWandResultReportItemAction)
        {
            FlexTagNumber = flexTagNumber;
        }

        /// <summary>
        /// Sets the dialog up as a flex (Renrevel) assignment and loads the animal list; IsLoading is
        /// cleared even if loading throws.
        /// </summary>
        public async Task InitializeViewModel()
        {
            IsLoading = true;
            try
            {
                Title = TextSource["WandAction_AssignFlex"];
                IconName = "tag_assign";
                ItemColor = "#FFFFFF";
                // This must run before assigning. A non-RfId type sends OnAssign down its flex
                // branch, which fills FlexTagNumber and chooses one of the COW_ID event types.
                Initialize(TagType.Renrevel);
                await InitAnimalCompleteSearchModel();
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
