/*
 * Reports connectivity and registers or unregisters consumers for network errors.
 */
namespace ObroMex.Core.Interfaces
{
    public interface INetworkService
    {
        bool IsConnected { get; }

        void RegisterForError(IErrorConsumer errorConsumer);

        void UnregisterForError(IErrorConsumer consumer);
    }
}
