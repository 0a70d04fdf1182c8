/*
 * Left, center or right text alignment for date-time pickers.
 */
namespace ObroMex.Core.Enums
{
    public enum DateTimePickerTextAlign
    {
        Left,
        Center,
        Right
    }
}
