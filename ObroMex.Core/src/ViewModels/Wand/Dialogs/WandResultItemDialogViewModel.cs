/*
 * The view model for a dialog that shows one wand result item. The action type picks the title and
 * icon and decides whether the EID and flex tag fields are shown. The workMode flag then picks the
 * colours. Outside work mode, the flag also replaces the icon and colours the title by the item's
 * error state.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Wand;

namespace ObroMex.Core.ViewModels.Wand.Dialogs
{
    public class WandResultItemDialogViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        private string _titleBackgroundColor;
        public string TitleBackgroundColor
        {
            get => _titleBackgroundColor;
            set => SetProperty(ref _titleBackgroundColor, value);
        }

        private string _iconName;
        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        private string _itemColor;
        public string ItemColor
        {
            get => _itemColor;
            set => SetProperty(ref _itemColor, value);
        }

        private bool _presentEidTag;
        public bool PresentEidTag
        {
            get => _presentEidTag;
            set => SetProperty(ref _presentEidTag, value);
        }

        private bool _presentFlexTag;
        public bool PresentFlexTag
        {
            get => _presentFlexTag;
            set => SetProperty(ref _presentFlexTag, value);
        }

        private WandResultReportItem _resultReportItem;
        public WandResultReportItem ResultReportItem
        {
            get => _resultReportItem;
            set => SetProperty(ref _resultReportItem, value);
        }

        public WandResultItemDialogViewModel(WandResultReportItem resultReportItem, WandActionType actionType,
            bool workMode)
        {
            ResultReportItem = resultReportItem;
            // For WorkingList, only the title is set, from the item itself. The icon stays unset,
            // and both tag flags keep their default of false. Any other action type sets none of
            // these.
            switch (actionType)
            {
                case WandActionType.PairEidAndFlex:
                    Title = TextSource["WandAction_AssignEidFlex"];
                    IconName = "pair_eid_and_flex";
                    PresentEidTag = true;
                    // PairEidAndFlex is the only case that shows both tags. AssignFlex and
                    // AssignEid each show only their own tag.
                    PresentFlexTag = true;
                    break;
                case WandActionType.AssignFlex:
                    Title = TextSource["WandAction_AssignFlex"];
                    IconName = "tag_assign";
                    PresentEidTag = false;
                    PresentFlexTag = true;
                    break;
                case WandActionType.AssignEid:
                    Title = TextSource["WandAction_AssignEid"];
                    IconName = "tag_assign";
                    PresentEidTag = true;
                    PresentFlexTag = false;
                    break;
                case WandActionType.WorkingList:
                    Title = resultReportItem.Title;
                    break;
            }

            // In work mode the icon chosen by the switch is kept, and the title uses a fixed blue
            // background.
            if (workMode)
            {
                ItemColor = "#FFFFFF";
                TitleBackgroundColor = "#1999D6";
            }
            else
            {
                ItemColor = "#053040";
                // For example, an item with HasError true gets the "#FFBAB2" title background, and
                // any other item gets "#D1E8E6".
                TitleBackgroundColor = _resultReportItem.HasError ? "#FFBAB2" : "#D1E8E6";
                // This overwrites any icon set by the switch: "cow" when the item has content,
                // otherwise no icon.
                IconName = resultReportItem.ShowContent ? "cow" : null;
            }
        }
    }
}
