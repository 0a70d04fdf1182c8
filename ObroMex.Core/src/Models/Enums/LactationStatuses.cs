/*
 * Lactation and life-stage statuses with None pinned at 0; later members follow implicitly, so
 * Heifer is 1 and Steer is 16.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(None)]
    public enum LactationStatuses
    {
        None = 0,
        Heifer,
        HeiferReady,
        HeiferInseminated,
        HeiferOpen,
        HeiferPregnant,
        Ready,
        Inseminated,
        Open,
        Pregnant,
        Dry,
        Fresh,
        Calf,
        BullCalf,
        BullCalfFinishing,
        HeiferFinishing,
        Steer,
    }
}
