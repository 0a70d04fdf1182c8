/*
 * Navigation arguments for adding an entity of a given type. Only the second constructor sets
 * EntityId, which otherwise stays 0; it is get-only, so it cannot be changed later.
 */
using ObroMex.Core.Models.Enums;


namespace ObroMex.Core.Models.NavigationsArgs
{
    public class AddEntityModelArgs
    {
        public AddEntityModelArgs(EntityTypes entityTypes, bool isFinishingEnity)
        {
            EntityTypes = entityTypes;
            IsFinishingEnity = isFinishingEnity;
        }
        public AddEntityModelArgs(int entityId, EntityTypes entityTypes, bool isFinishingEnity) : this(entityTypes,isFinishingEnity)
        {
            EntityId = entityId;
        }

        public EntityTypes EntityTypes { get; set; }
        public bool IsFinishingEnity { get; set; }
        public int EntityId { get; }
    }
}
