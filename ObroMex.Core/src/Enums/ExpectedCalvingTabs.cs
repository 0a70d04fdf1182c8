/*
 * Tabs of the expected calving view: graph and report.
 */
namespace ObroMex.Core.Enums
{
    public enum ExpectedCalvingTabs
    {
        Graph,
        Report
    }
}
