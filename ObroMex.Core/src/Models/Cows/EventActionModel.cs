/*
 * Bundles one event action: the async delegate to run, its name, icon and view model type, the
 * available events and action context, plus the target entity's name and id and an event model
 * kept as a JSON string.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Events;

namespace ObroMex.Core.Models.Cows
{
    public class EventActionModel
    {
        public Func<Task> EventAction { get; set; }
        public string EventName { get; set; }
        public Type ViewModelType { get; set; }
        public string IconName { get; set; }

        public AvailableEventsModel AvailableEvents { get; set; }

        public EventActionContext ActionContext { get; set; }

        public string EntityName { get; set; }
        public int EntityId { get; set; }
        public string EventModelJson { get; set; }
    }
}
