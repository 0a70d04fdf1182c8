/*
 * Holds a main reason, a list of further reasons and a time, all as plain strings.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingReasonModel
    {
        public string MainReason { get; set; }
        public List<string> OtherReason { get; set; }
        public string Time { get; set; }
    }
}
