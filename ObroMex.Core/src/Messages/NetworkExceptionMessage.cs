/*
 * Messenger message with no payload; only its type and sender reach subscribers.
 */
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.Messages
{
    public class NetworkExceptionMessage : MvxMessage
    {
        public NetworkExceptionMessage(object sender) : base(sender)
        {
        }
    }
}
