/*
 * Groups each pen's animals by their GroupByShiftCalculation value. It creates one group per
 * distinct value within a pen and names it with the raw value, untranslated. Like the other views,
 * it clears and rebuilds the shared pen list inside Task.Run.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.ViewModels.SortingGate.SortingReport
{
    public class GroupSortingReport : BaseSortingReport
    {
        public override Task<List<SortingReportPenModel>> GetSortingReportPens(SortingReportResponseModel reportResponse)
        {
            return Task.Run(() =>
            {
                _sortingReportPens.Clear();
                
                foreach (var row in reportResponse.Rows)
                {
                    var sortingPen = GetSortingReportPen(row);

                    var groupByShiftValue = row.GroupByShiftCalculation;
                    
                    // String Equals is ordinal and case-sensitive, so "A" and "a" become separate
                    // groups in the same pen.
                    var sortingPenGroupByShift = sortingPen.SortingReportPenGroupModelItems?.FirstOrDefault(g =>
                        g.GroupKey.Equals(groupByShiftValue));
                    
                    if (sortingPenGroupByShift == null)
                    {
                        sortingPenGroupByShift = new SortingReportPenGroupModel
                        {
                            GroupKey = groupByShiftValue, 
                            GroupName = groupByShiftValue,
                            GroupIcon = "group",
                            TintColor = "#178B82",
                            AnimalItems = new ObservableCollection<AnimalItem>()
                        };
                        
                        sortingPen.SortingReportPenGroupModelItems?.Add(sortingPenGroupByShift);
                    }

                    // Counts rows per group. For example, two rows with value "Heifers" in pen "1"
                    // give that group a GroupCount of 2.
                    sortingPenGroupByShift.GroupCount += 1;

                    AddAnimalToPenGroup(row, sortingPenGroupByShift);
                }

                return _sortingReportPens;
            });
        }
    }
}
