/*
 * Pairs a client navigation with an event action. Both are set once in the constructor and exposed
 * through get-only properties.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Cows;

namespace ObroMex.Core.Models.NavigationsArgs
{
    public class EventActionArgs
    {
        public ClientNavigation ClientNavigation { get; }
        public EventActionModel EventAction { get; }

        public EventActionArgs(ClientNavigation clientNavigation, EventActionModel eventAction)
        {
            ClientNavigation = clientNavigation;
            EventAction = eventAction;
        }
    }
}
