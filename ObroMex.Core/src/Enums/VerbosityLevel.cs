/*
 * Orders log severities: Info is 0, Warn is 1 and Error is 2, so comparisons follow that order.
 */
namespace ObroMex.Core.Enums
{
    public enum VerbosityLevel
    {
        Info,
        Warn,
        Error
    }
}
