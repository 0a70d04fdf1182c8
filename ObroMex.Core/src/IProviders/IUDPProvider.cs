/*
 * Starts and stops listening for UDP traffic, through two calls that take no arguments.
 */
namespace ObroMex.Core.IProviders
{
    public interface IUDPProvider
    {
        void StartListening();

        void StopListening();
    }
}
