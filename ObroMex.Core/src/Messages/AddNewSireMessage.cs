/*
 * Messenger message that carries one newly added sire model from its sender to subscribers.
 */
using ObroMex.Core.Models.Events.MetaData;
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.Messages
{
    public class AddNewSireMessage : MvxMessage
    {
        public SireModel NewSire { get; set; }

        public AddNewSireMessage(object sender) : base(sender)
        {
        }
    }
}
