/*
 * Marks a shift time as Past, Current or Future.
 */
namespace ObroMex.Core.Enums
{
    public enum ShiftTimeType
    {
        Past,
        Current,
        Future
    }
}
