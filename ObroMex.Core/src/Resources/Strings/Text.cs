namespace ObroMex.Core.Resources.Strings
{
    /// <summary>
    /// Keys of the text dictionaries. The code takes only their names and looks the text up through TextSource.
    /// </summary>
    public static class Text
    {
        public const string General_ErrorTitle = nameof(General_ErrorTitle);
        public const string EventActionView_ReportFiltering = nameof(EventActionView_ReportFiltering);
        public const string EventActionView_ReportSorting = nameof(EventActionView_ReportSorting);
        public const string BullError_DeleteGroupFailed = nameof(BullError_DeleteGroupFailed);
    }
}
