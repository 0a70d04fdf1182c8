/*
 * Birth event with no fields beyond those of NonLactationEventModel.
 */
namespace ObroMex.Core.Models.Events.NonLactation
{
    public class BirthEventModel : NonLactationEventModel
    {
    }
}
