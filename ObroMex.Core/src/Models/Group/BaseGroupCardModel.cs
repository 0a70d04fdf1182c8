/*
 * Shared group summary data: id, number, name, optional branch id, removable and default flags,
 * counts, and the sires assigned to the group.
 */
using System.Collections.Generic;
using ObroMex.Core.Models.Events.MetaData;

namespace ObroMex.Core.Models.Group
{
    public class BaseGroupCardModel
    {
        /// <summary>
        /// Starts AssignedBulls as an empty list so callers can add to it directly; the public
        /// setter can still replace it, including with null.
        /// </summary>
        public BaseGroupCardModel()
        {
            AssignedBulls = new List<SireModel>();
        }

        public int Id { get; set; }
        public int GroupNumber { get; set; }
        public string GroupName { get; set; }
        public int? BranchId { get; set; }
        public bool IsRemovable { get; set; }
        public bool IsDefaultGroup { get; set; }
        public double NumberOfAnimals { get; set; }
        public double TotalRenrevelTag { get; set; }
        public List<SireModel> AssignedBulls { get; set; }
    }
}
