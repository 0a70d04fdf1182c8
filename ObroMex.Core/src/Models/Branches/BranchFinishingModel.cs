/*
 * Plain finishing branch record: id, branch name as text, and number.
 */
namespace ObroMex.Core.Models.Branches
{
    public class BranchFinishingModel
    {
        public int Id { get; set; }
        public string GroupBranchName { get; set; }
        public int GroupBranchNumber { get; set; }
    }
}
