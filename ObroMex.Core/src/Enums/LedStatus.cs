/*
 * LED on or off state; On is value 0.
 */
namespace ObroMex.Core.Enums
{
    public enum LedStatus
    {
        On,
        Off
    }
}
