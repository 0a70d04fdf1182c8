/*
 * Group routine event kinds with None pinned to 0; the rest follow implicitly, from Milking at 1
 * through Note at 8.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(None)]
    public enum GroupRoutineEventType
    {
        None = 0,
        Milking,
        LockUpTime,
        Cooling,
        FeedPushUp,
        DeliverFreshFood,
        OutToPasture,
        BackFromPasture,
        Note
    }
}
