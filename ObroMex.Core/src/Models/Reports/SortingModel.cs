/*
 * Describes a column's sort: an optional order and a sort type string.
 */
namespace ObroMex.Core.Models.Reports
{
    public class SortingModel
    {
        // Sorting
        public int? Order { get; set; }

        public string Type { get; set; }
    }
}
