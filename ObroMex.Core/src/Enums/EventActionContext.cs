/*
 * Contexts an event action belongs to: Events or Report.
 */
namespace ObroMex.Core.Enums
{
    public enum EventActionContext
    {
        Events,
        Report
    }
}
