/*
 * Abstract base for the tag events; it adds a single TagModel, Tag.
 */
using ObroMex.Core.Models.Events.MetaData;

namespace ObroMex.Core.Models.Events.NonLactation
{
    public abstract class TagReplacementEventModel : NonLactationEventModel
    {
        public TagModel Tag { get; set; }
    }
}
