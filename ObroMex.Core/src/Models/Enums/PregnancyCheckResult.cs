/*
 * Pregnancy check outcomes pinned at 0 to 2, with Positive as the zero and default value.
 */
namespace ObroMex.Core.Models.Enums
{
    public enum PregnancyCheckResult
    {
        Positive = 0,
        Nagative = 1,
        Uncertian = 2
    }
}
