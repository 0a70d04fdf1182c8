using System.Collections.Generic;

namespace ObroMex.Core.Models.Search
{
    /// <summary>
    /// Carries a list of herd name strings. The list is null until it is assigned.
    /// </summary>
    public class HerdsModel
    {
        #region Properties
        public List<string> Herds { get; set; } 
        #endregion
    }
}
