/*
 * Records the start of backgrounding on an animal. The event is marked for analytics as a
 * finishing entity, and it is sent with only its type set, which the base completes with the
 * animal and start time.
 */
using System.Threading.Tasks;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.NonLactation;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class BackgroundingStartActionViewModel : ActionBaseViewModel
    {
        public BackgroundingStartActionViewModel()
        {
            IsFinishingEntity = true;
        }

        protected override async Task OnSaveCommand()
        {
            NonLactationEventModel eventModel = new NonLactationEventModel
            {
                Type = EventType.StartBackground
            };

            await SendEventAction(eventModel);
        }
    }
}
