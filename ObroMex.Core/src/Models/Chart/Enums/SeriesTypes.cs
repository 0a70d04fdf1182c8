/*
 * Series kinds numbered implicitly from Line (0), which is default(SeriesTypes), to Scatter (5).
 */
namespace ObroMex.Core.Models.Chart.Enums
{
    public enum SeriesTypes
    {
        Line,
        Area,
        Bar,
        Events,
        Fake,
        Scatter
    }
}
