/*
 * Two event categories, where ReproductionAndGeneral is both the zero value and the declared
 * DefaultValue.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(ReproductionAndGeneral)]
    public enum EventsCategories
    {
        ReproductionAndGeneral,
        TagManagement
    }
}
