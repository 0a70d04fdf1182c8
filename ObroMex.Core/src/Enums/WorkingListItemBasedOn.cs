/*
 * Says whether a working list item is based on a report or an animal.
 */
namespace ObroMex.Core.Enums
{
    public enum WorkingListItemBasedOn
    {
        Report,

        Animal
    }
}
