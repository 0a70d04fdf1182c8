/*
 * Selects morning, afternoon, or both halves of the day.
 */
namespace ObroMex.Core.Enums
{
    public enum AmPm
    {
        Am, Pm, Both
    }
}
