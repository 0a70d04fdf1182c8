/*
 * User event with no fields beyond NonLactationEventModel.
 */
namespace ObroMex.Core.Models.Events.NonLactation
{
    public class UserEventModel : NonLactationEventModel
    {
    }
}
