/*
 * Says whether a working list is based on a report, an animal, or both.
 */
namespace ObroMex.Core.Enums
{
    public enum WorkingListBasedOn
    {
        Report,

        Animal,

        ReportAndAnimal
    }
}
