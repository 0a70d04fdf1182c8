/*
 * Cache stores to choose from; WandDeviceHelper uses UserAccount.
 */
namespace ObroMex.Core.Enums
{
    public enum CacheType
    {
        UserAccount,
        LocalMachine,
        Secure,
        Memory
    }
}
