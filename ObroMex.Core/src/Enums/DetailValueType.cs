/*
 * Value kinds a detail can carry, each named after its type; None, the DefaultValue, is 0.
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(DetailValueType.None)]
    public enum DetailValueType
    {
        None,
        String,
        Integer,
        Long,
        TagModel,
        GroupMetaDataModel,
        DamModel,
        SireModel,
        AnimalDetailsWeightModel
    }
}
