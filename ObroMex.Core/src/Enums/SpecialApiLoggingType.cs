/*
 * Selects how an API call is logged: extended, not at all, or limited.
 */
namespace ObroMex.Core.Enums
{
    public enum SpecialApiLoggingType
    {
        ExtendedLog,
        DoNotLog,
        LimitedLog
    }
}
