/*
 * Records a castration: the constructor flags the event as finishing the animal's record, and
 * saving builds a non-lactation event carrying only the Castration type, then sends it through the
 * inherited SendEventAction, with no metadata loaded and no save-button validation of its own.
 */
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.NonLactation;
using ObroMex.Core.Models.Infra;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class CastrationActionViewModel : ActionBaseViewModel
    {
        public CastrationActionViewModel()
        {
            // The event closes the animal's record.
            IsFinishingEntity = true;
        }

        /// <summary>
        /// Castration carries no data beyond its type.
        /// </summary>
        protected override async Task OnSaveCommand()
        {
            var eventModel = new NonLactationEventModel
            {
                Type = EventType.Castration
            };

            await SendEventAction(eventModel);
        }
    }
}
