/*
 * System health event displaying its integer HealthIndex as the IsDefault entry.
 */
using ObroMex.Core.Infra.Attributes;

namespace ObroMex.Core.Models.Events.System
{
    public class SystemHealthEventModel : SystemEventModel
    {
        [DispalyEvent("EventList_HealthIndex", IsDefault = true)]
        public int HealthIndex { get; set; }
    }
}
