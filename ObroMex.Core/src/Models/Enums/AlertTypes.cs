/*
 * Alert categories numbered implicitly from Null (0), which is default(AlertTypes), to pdf (10).
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(Null)]
    public enum AlertTypes
    {
        Null = 0,
        Maintenance,
        GroupRoutine,
        Distress,
        Update,
        System,
        Warning,
        Alert,
        Critical,
        Error,
        pdf
    }
}
