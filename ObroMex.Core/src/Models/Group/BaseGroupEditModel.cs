/*
 * Shared data for editing a group; a null Id or GroupNumber means that value is not set.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Group
{
    public class BaseGroupEditModel
    {
        /// <summary>
        /// Starts BullIds empty so sire ids can be added without a null check.
        /// </summary>
        public BaseGroupEditModel()
        {
            BullIds = new List<int>();
        }

        public int? Id { get; set; }
        public int? GroupNumber { get; set; }
        public string GroupName { get; set; }
        public string BranchName { get; set; }
        public long NumberOfAnimals { get; set; }
        public bool IsDefaultGroup { get; set; }
        public bool IsRemovable { get; set; }
        public List<int> BullIds { get; set; }
    }
}
