/*
 * Holds one shared instance of each binding converter in public static fields. All of them are
 * created by the time any field is first read. That includes a BoolToTextValueConverter whose
 * constructor resolves the localization service, so that service must be registered by then.
 */
namespace ObroMex.Core.Converters
{
    public static class StaticConverters
    {
        public static TextSourceValueConverter TextSourceConverter = new TextSourceValueConverter();
        /// <summary>
        /// Shows the ReportBrowser_RemoveFavorite text when true and ReportBrowser_AddFavorite when
        /// false.
        /// </summary>
        public static BoolToTextValueConverter IsFavoritReportConverter = new BoolToTextValueConverter()
        {
            TrueKey = "ReportBrowser_RemoveFavorite",
            FalseKey = "ReportBrowser_AddFavorite"
        };

        public static BoolToInvertConverter BoolToInvertConverter = new BoolToInvertConverter();

        public static DateToStringConverter DateToStringConverter = new DateToStringConverter();

        /// <summary>
        /// This one is true for empty text; StringIsEmptyToBoolInvertConverter below is true for
        /// non-empty text.
        /// </summary>
        public static StringIsEmptyToBoolHiddenConverter StringIsEmprtyToBoolConverter = new StringIsEmptyToBoolHiddenConverter();

        public static StringIsEmptyToBoolHiddenInvertConverter StringIsEmptyToBoolInvertConverter = new StringIsEmptyToBoolHiddenInvertConverter();

        public static StringFormatValueConverter StringFormatConverter = new StringFormatValueConverter();

        public static IntNullToStringConverter IntToStringConverter = new IntNullToStringConverter();

        public static IntToFloatConverter IntToFloatConverter = new IntToFloatConverter();

        public static DoubleToFloatConverter DoubleToFloatConverter = new DoubleToFloatConverter();

        public static ViewModeToUneditableConverter ViewModeToUnEditableConverter = new ViewModeToUneditableConverter();
    }
}
