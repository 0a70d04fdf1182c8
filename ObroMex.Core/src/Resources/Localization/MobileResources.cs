namespace ObroMex.Core.Resources.Localization
{
    /// <summary>
    /// Keys of the text dictionaries. The code takes only their names and looks the text up through TextSource.
    /// </summary>
    public static class MobileResources
    {
        public const string EventActionView_Select = nameof(EventActionView_Select);
        public const string EventActionView_UnSelect = nameof(EventActionView_UnSelect);
        public const string EventActionView_All = nameof(EventActionView_All);
        public const string Dailog_Bool_Yes = nameof(Dailog_Bool_Yes);
        public const string Dailog_Bool_No = nameof(Dailog_Bool_No);
    }
}
