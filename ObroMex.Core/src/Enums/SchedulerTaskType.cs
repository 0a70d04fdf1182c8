/*
 * Names the kinds of scheduler task. The EnumMember values give the serialized strings, and
 * DefaultValue marks Null as the default.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ObroMex.Core.Enums
{
    [DefaultValue(SchedulerTaskType.Null)]
    public enum SchedulerTaskType
    {
        Null,

        [EnumMember(Value = "animals")]
        Animals,

        [EnumMember(Value = "groups")]
        Groups,

        [EnumMember(Value = "report")]
        Report,

        [EnumMember(Value = "unidentifiedAnimals")]
        UnidentifiedAnimals,
    }
}
