/*
 * Defines three notification kinds; SystemAlert, listed first, is the zero default.
 */
namespace ObroMex.Core.Enums
{
    public enum PushNotificationType
    {
        SystemAlert,
        Trial,
        Nathification
    }
}
