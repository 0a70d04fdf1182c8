/*
 * Marks its entity as a finishing one at construction, then saves a bare non-lactation event of
 * type StartFinishing with no extra fields.
 */
using ObroMex.Core.Models.Events.NonLactation;
using System.Threading.Tasks;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class FinishingStartActionViewModel : ActionBaseViewModel
    {
        public FinishingStartActionViewModel()
        {
            IsFinishingEntity = true;
        }

        protected override async Task OnSaveCommand()
        {
            var eventModel = new NonLactationEventModel
            {
                Type = Models.Enums.EventType.StartFinishing
            };
            await SendEventAction(eventModel);
        }
    }
}
