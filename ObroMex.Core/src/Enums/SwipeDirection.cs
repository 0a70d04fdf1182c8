/*
 * Names a swipe direction, with Non as the first, zero value.
 */
namespace ObroMex.Core.Enums
{
    public enum SwipeDirection
    {
        Non,
        Up,
        Down,
        Right,
        Left
    }
}
