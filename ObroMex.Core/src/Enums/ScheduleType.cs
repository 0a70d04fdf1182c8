/*
 * Schedule kinds, with Null, value 0, as the DefaultValue fallback.
 */
using System;
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(ScheduleType.Null)]
    public enum ScheduleType
    {
        Null,   // DefaultValue
        Single,
        Repeat,
        RepeatAnimals,
    }
}
