/*
 * Categories, with AnimalId, value 0, as the DefaultValue fallback.
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(Category.AnimalId)]
    public enum Category
    {
        AnimalId,
        Assignment,
        BullChoice,
        Pedigree,
        Lactation
    }
}
