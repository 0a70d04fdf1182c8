/*
 * Identifies a report by its id and name, together with its quick filter.
 */
namespace ObroMex.Core.Models.Led
{
    public class ReportModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public QuickFilter QuickFilter { get; set; }
    }
}
