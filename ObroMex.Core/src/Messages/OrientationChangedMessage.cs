/*
 * Messenger message carrying the new orientation value, which the sender sets after building it.
 */
using ObroMex.Core.Enums;
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.Messages
{
    public class OrientationChangedMessage : MvxMessage
    {
        public CoreOrientation Orientation { get; set; }

        public OrientationChangedMessage(object sender) : base(sender)
        {
        }
    }
}
