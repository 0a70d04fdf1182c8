/*
 * Two states: Alive (0), which is the default, and Dead (1).
 */
namespace ObroMex.Core.Models.Enums
{
    public enum Condition
    {
        Alive,
        Dead
    }
}
