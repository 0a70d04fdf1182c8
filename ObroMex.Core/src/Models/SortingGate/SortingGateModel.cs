/*
 * Holds a gate's numeric id and its name.
 */
namespace ObroMex.Core.Models.SortingGate
{
    public class SortingGateModel
    {
        #region Properties
        public int GateId { get; set; }
        public string Name { get; set; } 
        #endregion
    }
}
