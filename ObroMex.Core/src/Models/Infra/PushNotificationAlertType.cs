/*
 * Lists the kinds of push notification alert; Unknown is declared first, so it is the zero and
 * default value.
 */
namespace ObroMex.Core.Models.Infra
{
    public enum PushNotificationAlertType
    {
        Unknown,
        PreCalving,
        PostCalving,
        Distress,
        NewCowInHeat,
        NewCowInHealth,
        GroupRoutine,
        FinishingHealthReport,
        general,
        Heat,
        Heat_7_13,
        Heat_48H,
        HealthStatus,
        inActive_Calf,
        LateCalf,
        HoofTrimming
    }
}
