/*
 * Export-related report actions; Export is the zero default value.
 */
namespace ObroMex.Core.Models.Reports
{
    public enum ReportExportActionEnum
    {
        Export,
        Print,
        ShowPastReport,
        AddAnimalToList
    }
}
