/*
 * Outcome of an update; a default-initialized value reads as Updated, not Failed.
 */
namespace ObroMex.Core.Models.Reports
{
    public enum UpdateResponse
    {
        Updated,
        Failed
    }
}
