/*
 * LED report variants Led, Groups or Cows, valued 0 to 2.
 */
namespace ObroMex.Core.Enums
{
    public enum LedReportType
    {
        Led,
        Groups,
        Cows
    }
}
