/*
 * Builds the animal-number view. Each response row is routed to its pen, and every pen gets one
 * "AnimalNumber" group that holds all of that pen's animals. As a result, the group count equals
 * the number of rows for that pen. The work runs through Task.Run and rebuilds the shared pen list
 * from scratch on each call.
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
    public class AnimalSortingReport : BaseSortingReport
    {
        /// <summary>
        /// This fixed key is the same for every pen, so the lookup below finds the single group
        /// once the first row for a pen has created it.
        /// </summary>
        private string _animalNumberGroupKey = "AnimalNumber";

        public override Task<List<SortingReportPenModel>> GetSortingReportPens(SortingReportResponseModel reportResponse)
        {
            return Task.Run(() =>
            {
                _sortingReportPens.Clear();
                
                foreach (var row in reportResponse.Rows)
                {
                    var sortingPen = GetSortingReportPen(row);

                    var sortingPenGroupByAnimalNumber = sortingPen.SortingReportPenGroupModelItems?.FirstOrDefault(g =>
                        g.GroupKey == _animalNumberGroupKey);
                    
                    // The first row seen for a pen creates its group. The group starts with an
                    // empty animal list and a count of zero.
                    if (sortingPenGroupByAnimalNumber == null)
                    {
                        sortingPenGroupByAnimalNumber = new SortingReportPenGroupModel
                        {
                            GroupKey = _animalNumberGroupKey,
                            GroupName = TextSourceValueConverter.Instance.GetTranslation("AnimalNumber"),
                            GroupIcon = "cow",
                            TintColor = "#178B82",
                            AnimalItems = new ObservableCollection<AnimalItem>()
                        };
                        
                        sortingPen.SortingReportPenGroupModelItems?.Add(sortingPenGroupByAnimalNumber);
                    }

                    // The count and the AnimalItems list both grow by one per row. For example,
                    // three rows for pen "2" give GroupCount 3 and three items.
                    sortingPenGroupByAnimalNumber.GroupCount += 1;
                    
                    AddAnimalToPenGroup(row, sortingPenGroupByAnimalNumber);
                }
                
                return _sortingReportPens;
            });
        }
    }
}
