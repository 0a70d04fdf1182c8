/*
 * Culling reasons, from Died at 0 to Other at 5.
 */
namespace ObroMex.Core.Enums
{
    public enum CulledReason
    {
        Died,
        Sold,
        Health,
        Reproduction,
        Production,
        Other
    }
}
