/*
 * Turns the ticked rows of a check-list filter dialog into the selection it reports. OnSave walks
 * Items, skips default and unticked rows, and fills SelectedKeys, DisplayKey and DisplayValue
 * before handing off to the base save.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Filters;
using ObroMex.Core.Models.Reports.Enums;

namespace ObroMex.Core.ViewModels.Setup.Filters.FilterDailogs
{
    public class FilterDailogCheckListViewModel : BaseFilterDailogViewModel
    {
        public override FilterType PropertyType => FilterType.CheckList;

        private List<FilterCheckListItem> _items;
        public List<FilterCheckListItem> Items
        {
            get
            {
                return _items;
            }
            set
            {
                SetProperty(ref _items, value);
            }
        }

        public override void OnSave()
        {
            var displayKeyBuilder = new StringBuilder();
            var displayValueBuilder = new StringBuilder();
            var keyBuilder = new List<string>();

            // If Items is null, the list is null. Keys are stored raw, while the display strings
            // quote each key and use titles, joined by commas with none at the end.
            var selectedItems = Items?.Where(i => !i.IsDefualt && i.IsSelected).ToList();
            if (selectedItems.IsNotNullOrEmpty())
            {
                for (var count = 0; count < selectedItems.Count; count++)
                {
                    keyBuilder.Add(selectedItems[count].Key);
                    displayKeyBuilder.Append("'" + selectedItems[count].Key + "'");
                    displayValueBuilder.Append((selectedItems[count].Title ?? ""));
                    // Example: keys k1, k2 with titles "A" and null give DisplayKey "'k1','k2'"
                    // and DisplayValue "A,". With nothing selected, all three results are empty.
                    if (count < selectedItems.Count - 1)
                    {
                        displayKeyBuilder.Append(",");
                        displayValueBuilder.Append(",");
                    }
                }
            }

            // The results are assigned before base.OnSave, so the base save sees the new values.
            SelectedKeys = keyBuilder;
            DisplayKey = displayKeyBuilder.ToString();
            DisplayValue = displayValueBuilder.ToString();

            base.OnSave();
        }
    }
}
