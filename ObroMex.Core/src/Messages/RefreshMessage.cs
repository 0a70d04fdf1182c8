/*
 * Messenger message carrying a read-only flag, set only in its constructor, that says whether to
 * refresh.
 */
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.Messages
{
    public class RefreshMessage : MvxMessage
    {
        public bool ToRefresh { get; }

        public RefreshMessage(object sender,bool toRefresh) : base(sender)
        {
            ToRefresh = toRefresh;
        }
    }
}
