/*
 * Pairs LedWorkingListMetadata with LedWorkingListModel so both travel together as one object.
 */
namespace ObroMex.Core.Models.WorkingList
{
    public class LedWorkingListCreateParams
    {
        public LedWorkingListMetadata Metadata { get; set; }

        public LedWorkingListModel LedModel { get; set; }
    }
}
