/*
 * Defines three orientation values; None is last, so its value is 2.
 */
namespace ObroMex.Core.Enums
{
    public enum CoreOrientation
    {
        Portrait,
        Landscape,
        None
    }
}
