/*
 * Sign-in states numbered Success 0, Failed 1, Pending 2 and Timeout 3, so
 * default(DataSharingSignInStatus) is Success.
 */
namespace ObroMex.Core.Models.Enums
{
    public enum DataSharingSignInStatus
    {
        Success,
        Failed,
        Pending,
        Timeout,
    }
}
