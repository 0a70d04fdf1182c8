/*
 * Messenger message that carries one newborn model from its sender to any subscribers.
 */
using ObroMex.Core.Models.Events.Lactation;
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.Messages
{
    public class AddNewBornMessage : MvxMessage
    {
        public NewbornsModel Newborn { get; set; }

        public AddNewBornMessage(object sender) : base(sender)
        {
        }
    }
}
