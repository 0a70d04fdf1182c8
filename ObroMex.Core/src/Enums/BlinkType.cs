/*
 * Fast or slow blink speeds, valued 0 and 1.
 */
namespace ObroMex.Core.Enums
{
    public enum BlinkType
    {
        Fast,
        Slow
    }
}
