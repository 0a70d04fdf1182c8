/*
 * Pairs a pen name with its count of cows.
 */
namespace ObroMex.Core.Models.SortingGate
{
    public class SortingPenCowsModel
    {
        public string PenName { get; set; }
        public int CowsCount { get; set; }
    }
}
