/*
 * Distress alert kinds numbered implicitly from ModeratePreCalving (0) to PostCalving (3).
 */
namespace ObroMex.Core.Models.Enums
{
    public enum DistressAlertType
    {
        ModeratePreCalving,
        PreCalving,
        Distress,
        PostCalving
    }
}
