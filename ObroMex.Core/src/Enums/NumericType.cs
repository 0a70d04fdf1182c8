/*
 * Numeric kinds None, Intger and Double, valued 0 to 2.
 */
namespace ObroMex.Core.Enums
{
    public enum NumericType
    {
        None,
        Intger,
        Double
    }
}
