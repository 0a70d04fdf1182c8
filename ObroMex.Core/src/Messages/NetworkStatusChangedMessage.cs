/*
 * Messenger message with no payload, sent so subscribers can react to network status changing.
 */
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.Messages
{
    public class NetworkStatusChangedMessage : MvxMessage
    {
        public NetworkStatusChangedMessage(object sender) : base(sender)
        {
        }
    }
}
