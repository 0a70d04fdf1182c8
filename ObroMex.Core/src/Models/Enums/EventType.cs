using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    /// <summary>
    /// Unknown is 0 and Calving is pinned to 1; later members count up from there, so inserting a
    /// member shifts every value after it.
    /// </summary>
    [DefaultValue(Unknown)]
    public enum EventType
    {
        /// <summary>
        /// Unknown event.
        /// </summary>
        Unknown,
        /// <summary>
        /// Calving.
        /// </summary>
        Calving = 1,
        /// <summary>
        ///  Breeding.
        /// </summary>
        Breeding,
        /// <summary>
        /// Abortion.
        /// </summary>
        Abortion,
        /// <summary>
        /// Positive pregnancy check.
        /// </summary>
        PositivePregnancyCheck,
        /// <summary>
        /// Negative pregnancy check.
        /// </summary>
        NegativePregnancyCheck,
        /// <summary>
        /// Uncertain pregnancy check.
        /// </summary>
        UncertainPregnancyCheck,
        /// <summary>
        /// Dry off event.
        /// </summary>
        DryOff,
        /// <summary>
        /// Abortion with same lactation number.
        /// </summary>
        AbortionSameLactation,
        /// <summary>
        /// Abortion with new lactation number.
        /// </summary>
        AbortionNewLactation,
        /// <summary>
        /// Newborns.
        /// </summary>
        Newborns,
        /// <summary>
        /// When a new tag is added to a cow.
        /// </summary>
        AssignRenrevelTag,
        /// <summary>
        /// When a tag is removed from a cow.
        /// </summary>
        RemoveRenrevelTag,
        /// <summary>
        /// When a new tag replaces the old one.
        /// </summary>
        ChangeRenrevelTag,
        /// <summary>
        /// When a new RFID tag is added to a cow.
        /// </summary>
        AssignRfIdTag,
        /// <summary>
        /// When an RFID tag is removed from a cow.
        /// </summary>
        RemoveRfIdTag,
        /// <summary>
        /// When a new RFID tag replaces the old one.
        /// </summary>
        ChangeRfIdTag,
        /// <summary>
        /// When a cow is moved from one group to another.
        /// </summary>
        ChangeGroup,
        /// <summary>
        /// When a cow is sorted.
        /// </summary>
        SortAnimal,
        /// <summary>
        /// When a cow is culled.
        /// </summary>
        Culling,
        /// <summary>
        /// When a cow is marked "Do not Breed".
        /// </summary>
        DoNotBreed,
        /// <summary>
        /// When a cow is added as a new animal.
        /// </summary>
        HerdEntry,
        /// <summary>
        /// When a calving has taken place.
        /// </summary>
        Birth,
        /// <summary>
        /// When a user action is being recorded.
        /// </summary>
        User,
        /// <summary>
        /// When a Distress alert occurs.
        /// </summary>
        Distress,
        /// <summary>
        /// When a heat occurs.
        /// </summary>
        SystemHeat,
        /// <summary>
        /// When a unhealthy herd occurs.
        /// </summary>
        SystemHealth,
        /// <summary>
        /// When the Weaning Event is occur
        /// </summary>
        Weaning,
        /// <summary>
        /// When a Weaned Calf Event is occur
        /// </summary>
        WeanedCalf,
        /// <summary>
        /// When the software of a tag is updated.
        /// </summary>
        TagSwUpdate,
        /// <summary>
        /// When an animal was Unsorted
        /// </summary>
        Unsort,
        /// <summary>
        /// When an animal was moved to a Background from a Finishing
        /// </summary>
        StartBackground,
        /// <summary>
        /// When an animal was moved to a Finishing from a Background
        /// </summary>
        StartFinishing,
        /// <summary>
        /// When an animal was weighted
        /// </summary>
        Weight,
        /// <summary>
        /// When an animal was castrated
        /// </summary>
        Castration,
        /// <summary>
        /// A general event not covered by another type.
        /// </summary>
        General,
        /// <summary>
        /// When a natural breeding is recorded automatically.
        /// </summary>
        AutomaticNaturalBreeding,
        NFC_UPDATE_RFID,
        NFC_REPLACE_RFID,
        NFC_UPDATE_COW_ID,
        NFC_REPLACE_COW_ID,
        RFidTag,
        RenrevelTag
    }
}
