/*
 * Wire form of schedule kinds. EnumMember gives the JSON names, e.g. "repeatAnimals". Null has no
 * EnumMember and is the DefaultValue.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ObroMex.Core.Enums
{
    [DefaultValue(ScheduleTypeModel.Null)]
    public enum ScheduleTypeModel
    {
        Null, // DefaultValue
        [EnumMember(Value = "single")]
        Single,
        [EnumMember(Value = "repeat")]
        Repeat,
        [EnumMember(Value = "repeatAnimals")]
        RepeatAnimals,
    }
}
