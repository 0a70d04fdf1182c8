/*
 * Actions a report row can offer; Null is the zero value and the declared DefaultValue.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Reports.Enums
{

    [DefaultValue(ReportActionEnum.Null)]
    public enum ReportActionEnum
    {
        Null,

        Cull,
        RemoveCulling,
        AssignRenrevelTag,
        Disable,
        Edit,
        Remove,
        SendToSortingGate,

        //breeding
        Breed,
        DoNotBreedOn,
        DoNotBreedOff,

        //preg check
        Abortion,
        PregnancyCheck,

        /// <summary>
        /// Values are implicit, so inserting a member above this one shifts every later number.
        /// </summary>
        Enable,

        AddBull,
        ChangeGroup

    }
}
