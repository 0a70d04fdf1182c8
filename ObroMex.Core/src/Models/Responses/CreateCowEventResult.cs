/*
 * Holds a new group id and the finishing and change-operation flags.
 */
namespace ObroMex.Core.Models.Responses
{
    public class CreateCowEventResult
    {
        public int NewGroupId { get; set; }

        public bool IsFinishing { get; set; }

        public bool IsChangeOperation { get; set; }
    }
}
