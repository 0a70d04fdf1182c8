/*
 * Application package options Breeding, Finishing and Coexist, valued 0 to 2.
 */
namespace ObroMex.Core.Enums
{
    public enum ApplicationPackage
    {
        Breeding,
        Finishing,
        Coexist
    }
}
