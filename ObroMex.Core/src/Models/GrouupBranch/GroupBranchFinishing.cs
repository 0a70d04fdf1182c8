/*
 * Plain data holder for a group branch, with an optional id, a name and an optional number.
 */
namespace ObroMex.Core.Models.GrouupBranch
{
    public class GroupBranchFinishing
    {

        public int? Id { get; set; }

        public string GroupBranchName { get; set; }

        public int? GroupBranchNumber { get; set; }




    }
}
