/*
 * Messenger message that carries a single flag, fixed when it is built, telling subscribers
 * whether the navigation bar is hidden.
 */
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.Messages
{
    public class NavigationBarHiddenMessage : MvxMessage
    {
        public bool NavigationBarHidden;
        
        public NavigationBarHiddenMessage(object sender, bool navigationBarHidden) : base(sender)
        {
            this.NavigationBarHidden = navigationBarHidden;
        }
    }
}
