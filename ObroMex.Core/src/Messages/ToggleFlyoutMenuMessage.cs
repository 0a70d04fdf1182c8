/*
 * Messenger message with no payload; subscribers react to its type alone.
 */
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.Messages
{
    public class ToggleFlyoutMenuMessage : MvxMessage
    {
        public ToggleFlyoutMenuMessage(object sender) : base(sender)
        {
        }
    }
}
