/*
 * Holds a pen's id and name, plus two lists of gate ids, one left and one right.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingPenModel
    {
        public int PenId { get; set; }
        public string Name { get; set; }
        public List<int> LeftGatesIds { get; set; }
        public List<int> RightGatesIds { get; set; }
    }
}
