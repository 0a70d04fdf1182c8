/*
 * Initialize loads TagReplacementEventMetadataModel, AnimalTag holds its animal tag for binding,
 * and saving sends that tag as a RemoveRenrevelTag event.
 */
using System.Threading.Tasks;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.NonLactation.Tags;

namespace ObroMex.Core.ViewModels.EventActions.Tags
{
    /// <summary>
    /// Records removal of the animal's current RENREVEL tag; the tag is taken from metadata, not
    /// entered.
    /// </summary>
    public class RemoveRenrevelTagActionViewModel : ActionBaseViewModel
    {
        #region Properties
        
        private TagModel _animalTag;

        public TagModel AnimalTag
        {
            get => _animalTag;
            set => SetProperty(ref _animalTag, value);
        }
        #endregion

        #region Events
        
        public override async Task Initialize()
        {
            await base.Initialize();
            await this.GetMedatData<TagReplacementEventMetadataModel>();
        }

        protected override void SetMetaData<T>(T res)
        {
            var metadata = res as TagReplacementEventMetadataModel;
            // Null or non-matching metadata leaves AnimalTag null, and saving then sends the event
            // with a null tag.
            AnimalTag = metadata?.AnimalTag;
        }

        protected override async Task OnSaveCommand()
        {
            // The tag object from metadata is sent as it is; no field is set here.
            var eventModel = new RemoveRenrevelTagEventModel
            {
                Type = EventType.RemoveRenrevelTag,
                Tag = AnimalTag
            };

            await SendEventAction(eventModel);
        }

        #endregion

        #region OnDestroy

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Cleared on destroy so the screen no longer holds the tag.
            AnimalTag = null;
        }

        #endregion
    }
}
