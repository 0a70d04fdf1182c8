/*
 * Deployment environments: Beta is 0, Prod 1, Dev 2.
 */
namespace ObroMex.Core.Enums
{
    public enum EnvironmentMode
    {
        Beta,
        Prod,
        Dev
    }
}
