/*
 * Follows the same flow for RFID: Initialize loads the replacement metadata, AnimalTag holds its
 * tag, and saving sends that tag as a RemoveRfIdTag event.
 */
using System.Threading.Tasks;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.NonLactation.Tags;

namespace ObroMex.Core.ViewModels.EventActions.Tags
{
    public class RemoveRfIdTagActionViewModel : ActionBaseViewModel
    {
        private TagModel _animalTag;

        public TagModel AnimalTag
        {
            get => _animalTag;
            set => SetProperty(ref _animalTag, value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await this.GetMedatData<TagReplacementEventMetadataModel>();
        }

        protected override void SetMetaData<T>(T res)
        {
            var metadata = res as TagReplacementEventMetadataModel;
            // Null or non-matching metadata leaves AnimalTag null, and a save then sends a null
            // tag.
            AnimalTag = metadata?.AnimalTag;
        }

        protected override async Task OnSaveCommand()
        {
            // Unlike the change screen, no tag type is set; the metadata tag is sent unchanged.
            var eventModel = new RemoveRfIdTagEventModel
            {
                Type = EventType.RemoveRfIdTag,
                Tag = AnimalTag
            };

            await SendEventAction(eventModel);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Cleared on destroy so the screen no longer holds the tag.
            AnimalTag = null;
        }
    }
}
