/*
 * Names of detail fields, with Null as DefaultValue. When StringEnumNotExistConverter meets an
 * unmatched name, it returns Null and also logs it.
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(DetailName.Null)]
    public enum DetailName
    {
        Null,   // DefaultValue
        AnimalName,
        Sex,
        RfidTag,
        RenrevelTag,
        Orn,
        BirthDate,
        Branch,
        Group,
        EntryDate,
        SireChoice,
        SireChoice1,
        SireChoice2,
        SireChoice3,
        Dam,
        Sire,
        LastCalvingDate,
        LactationNumber,
        Weight
    }
}
