/*
 * Common base for the event metadata models, carrying their EventType.
 */
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class BaseMetadataModel
    {
        public EventType Type { get; set; }
    }
}
