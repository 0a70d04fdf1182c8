/*
 * Defines each error code as one enum whose integer values come only from declaration position,
 * starting at Null = 0 and rising by one per member. System.ComponentModel supplies DefaultValue,
 * which records Null as the default for tools that read that attribute. The language default of
 * zero picks the same member even without it. Blank lines only group related codes for reading and
 * never change a value.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums.Error
{
    /// <summary>
    /// Members after Null have implicit values counted from 0, so inserting, removing or reordering
    /// one shifts every later number. Add new codes only at the end.
    /// </summary>
    [DefaultValue(ErrorTypes.Null)]
    public enum ErrorTypes
    {
        /// <summary>
        /// Zero is the default of any unset ErrorTypes field or deserialized missing value, so it
        /// has to stay the "no error" entry.
        /// </summary>
        Null = 0,
        /// <summary>
        /// OperationIsNotSupported is 1 and AnimalIdAlreadyInUse is 2, since each implicit member
        /// is one more than the member before it. Anything that stores or compares these codes as
        /// integers depends on that exact sequence.
        /// </summary>
        OperationIsNotSupported,
        AnimalIdAlreadyInUse,

        /// <summary>
        /// Capitalisation varies between members, as in AnimalIDCantBeEmpty beside
        /// AnimalIdAlreadyInUse. Enum.Parse matches names case-sensitively unless ignoreCase is
        /// requested, so a name sent as text must keep this exact spelling.
        /// </summary>
        AnimalIDCantBeEmpty,
        AnimalNotFound,
        AnimalIsCulled,

        EventDateStartDateNotExist,
        EventDateStartDateInTheFuture,
        LactationEventStartDateIsBeforeLast,

        CowEntryBirthDateIsEmpty,
        CowEntryBirthDateIsAfterEventStartDate,

        AddEventNotValidForCow,
        AnimalGroupNotValid,
        EventStartDateIsBeforeLastSameEvent,
        TransferredToCulledGroupWithNoCullingEvent,
        /// <summary>
        /// Counting from Null = 0, GeneralFailure lands at 15. Moving it up or down, or inserting
        /// anything above it, changes that number for every consumer that keeps the integer.
        /// </summary>
        GeneralFailure,
        EventDateIsLessThanMinDaysToReportCalving,

        /// <summary>
        /// These five abortion date codes take 17 through 21 in order. A switch over them needs a
        /// case per member, because no shared value groups them.
        /// </summary>
        EventDateIsMoreThanMinDaysToReportAbortionNewLactation,
        EventDateIsLessThanMinDaysToReportAbortionNewLactation,
        EventDateIsMoreThanMinDaysToReportAbortionSameLactation,
        EventDateIsLessThanMinDaysToReportAbortion,
        EventDateIsMoreThanMaxDaysToReportAbortion,

        EventNotFound,
        EventNotBelongToCow,
        LactationEventNotLast,

        NotAllowDeleteChangeGroupEvent,
        NotAllowDeleteHerdEntryEvent,
        NotAllowDeleteBirthEvent,
        NotAllowDeleteTagReplacementEvent,

        /// <summary>
        /// Two blank lines follow this entry. Blank lines do not reserve values, so TagNotFound
        /// takes the next number directly.
        /// </summary>
        NotValidTagReplacementEventAction,


        /// <summary>
        /// TagNotFound is 30, one past NotValidTagReplacementEventAction at 29. The tag codes that
        /// follow continue at 31, 32 and so on.
        /// </summary>
        TagNotFound,
        TagNotAssignToAnimal,
        TagAssignedToOtherAnimal,
        TagNumberNotValid,
        RFidTagInvalid,

        OldDoNotBreedEventStillActive,
        TransferredToSameGroup,
        EffectiveInseminationRequired,
        BreedingEventNotFound,

        UpdatedBirthDateAfterExistingEvent,

        NewDNBEndDateIsBeforeStartDate,
        NewDNBExpirationDateIsBeforeStartDate,
        
        DoNotBreedEndDateSetToNull,

        EventCanNotBeUpdated,
        UpdatedHerdEntryAfterSomeEvent,

        SireDetailsMissing,
        TagTypeNotSpecified,
        CowEntryStatusMissing,
        AnimalAlreadyHasTag,
        TagModelIsMissing,
        CowOnTagDoesNotMatchCow,
        CullingEventCantStartBeforeExistingEvent,

        SameTagAlreadyAssignToThisAnimal,

        StartDateTimeBeforeLastSameEvent,

        NumOfFavoriteReportsLowerThanMin,


        /// <summary>
        /// A blank gap here leaves no numbering hole. ORNAlreadyInUse follows
        /// NumOfFavoriteReportsLowerThanMin by exactly one.
        /// </summary>
        ORNAlreadyInUse,
        /// <summary>
        /// The block of codes from here runs without grouping gaps. Adding a member anywhere inside
        /// it renumbers that member's successors and every code after them, down to the end of the
        /// enum.
        /// </summary>
        AnimalIDLengthExceedsLimit,
        AnimalIdNotInValidRange,
        AddEventForbiddenForCow,
        AnimalIdInvalid,
        AnimalIdUpdateIsForbidden,
        CowEntryBirthDateIsAfterOrEqualsToEventStartDate,
        ConditionIsMissing,
        DuplicateAnimalIdForNewborns,
        DuplicateORNForNewborns,
        DuplicateSireChoices,
        EaseIsMissing,
        EventStartDateIsBeforeLastCalvingEvent,
        LactationNumberNotValid,
        LactationNumberUpdateIsForbidden,
        LastCalvingDateUpdateIsForbidden,
        OrnUpdateIsForbidden,
        RemoveEventForbiddenForCow,
        SireChoice1UpdateIsForbidden,
        SireChoice2UpdateIsForbidden,
        SireChoice3UpdateIsForbidden,
        UnknownEventType,
        UpdateEventForbiddenForCow,

        /// <summary>
        /// AnimalIdInValid and AnimalIdInvalid differ only in case and are distinct members with
        /// distinct values. Pick the one whose value the other side sends.
        /// </summary>
        AnimalIdInValid,
        AnimalAlreadyExist,
        LactationNumberNegative,
        GroupIsEmpty,
        GroupNotExist,
        ORNIsNotUniqueInFarm,

        /// <summary>
        /// Birth and calving date checks each have their own member per compared date. A validator
        /// reporting a failed comparison must return the member for that specific pair, since no
        /// member covers several at once.
        /// </summary>
        BirthDateInTheFuture,
        BirthDateIsMandatory,
        BirthdateAfterCalvingDate,
        BirthdateAfterBreedingDate,
        BirthdateAfterPregnencyCheckDate,
        BirthdateAfterDryOffDate,

        CalvingDateIsMandatory,
        CalvingDateNotEmpty,
        CalvingDateInTheFuture,
        CalvingDateAfterBreedingDate,
        CalvingDateAfterPregnancyCheckDate,
        CalvingDateAfterDryOffDate,

        BreedingPropertiesNotEmpty,
        BreedingNumberNegativeOrZero,
        BreedingNumberIsEmpty,
        BreedingDateAfterPregnancyCheckDate,
        BreedingDateAfterDryOffDate,
        BreedingSireIdInValid,

        DryOffDateShouldBeEmpty,

        PregnancyCheckDateNotEmpty,
        PregnancyCheckDateShouldBeBeforeDryOffDate,

        RFidTagAlreadyAsignedToAnimal,
        RenrevelTagAlreadyAsignedToAnimal,
        CullingStateNotChanged,

        AddingCowsIsForbidden,
        AddingMalesIsNotSupported,
        GroupNameCannotBeEmpy,
        /// <summary>
        /// GroupNameAlreadyExist is distinct from GroupNameExist and GroupNameExistByName further
        /// down, and each has its own value. A handler that treats them alike has to list every one
        /// of them.
        /// </summary>
        GroupNameAlreadyExist,
        GroupNumberShouldNotBeNegative,
        GroupNumberCannotBeEmpy,
        HeatIndexThresholdInvalid,
        GroupNumberAlreadyExist,
        GroupNameNotExist,
        GroupCulledCannotBeEdited,
        GroupDefaultNameCannotBeEdited,
        GroupDefaultNumberCannotBeEdited,
        GroupDefaultBranchCannotBeEdited,
        GroupCannotBeDeleted,
        GroupNotEmpty,
        BranchNameInvalid,
        BranchNameCannotBeCulledOrDefault,
        AddingGroupsIsForbidden,
        ChangeGroupNameIsForbidden,
        ChangeGroupNumberIsForbidden,

        SetupNotValid,

        DoNotBreedEventAlreadyClosed,
        WorkingListNameAlreadyTaken,

        TaskDateAndShiftNotMatch,
        WorkingListNotFound,

        /// <summary>
        /// Weight and growth stage date codes follow in order here.
        /// StartFinishingDateIsBeforeStartBackgroundDate and
        /// startBackgroundDateIsAfterFinishingDate below are separate members with separate values.
        /// </summary>
        WeightDateIsMissing,
        WeightValueIsMissing,
        StartFinishingDateIsBeforeStartBackgroundDate,
        WeightDateBeforeBirthDate,
        StartFinishingDateBeforeBirthDate,
        StartBackgroundDateBeforeBirthDate,

        CastrationStartDateBeforeBirthDate,
        GeneralDescriptionIsTooLong,
        /// <summary>
        /// A lowercase initial is part of the member name. Renaming it changes string-based
        /// serialization of this value.
        /// </summary>
        startBackgroundDateIsAfterFinishingDate,
        /// <summary>
        /// DurationTimeIsNotAllowed comes one after startBackgroundDateIsAfterFinishingDate.
        /// Renaming that lowercase member would leave this value unchanged, because only position
        /// sets numbers.
        /// </summary>
        DurationTimeIsNotAllowed,

        ReportIsNotSupportsLedLighting,

        MissingBlinkRate,

        NoeSenseV2TagsAvailable,

        LedTaskNotFound,

        MissingScheduleStartTime,
        MissingScheduleEndTime,
        ScheduleTimeIntervalIsNotAllowed,
        MissingScheduleWeekDays,
        IncorrectScheduleWeekDayNumber,

        NotExistingGroupId,

        MissingIsEnabled,

        LedOperationIsDisabledByTagUpdateOrByChannelChange,

        NameAlreadyExists,

        StartDateIsOutOfRange,
        StartTimeIsOutOfRange,

        /// <summary>
        /// GroupBranch codes form their own set apart from the earlier BranchNameInvalid and
        /// BranchNameCannotBeCulledOrDefault. Code checking branch input may need to match members
        /// from both places.
        /// </summary>
        GroupBranchNameCannotBeEmpty,
        GroupBranchNameAlreadyExist,
        GroupBranchNameIsTooLong,
        GroupBranchNumberCannotBeEmpty,
        GroupBranchNumberShouldBePositive,
        GroupBranchNumberAlreadyExist,
        GroupBranchNotExist,
        GroupBranchCannotBeDeleted,
        GroupBranchNotEmpty,
        GroupBranchCannotBeModified,
        LedOperationIsDisabled,
        BreedingMaleWithTagNotAllowed,
        EventFromPreviousOperation,
        AnimalWithoutBirthdateCannotMoveToBreeding,

        CannotInsertChangeOperationBeforeLatestLactationEvent,

        /// <summary>
        /// Data sharing sign-in codes sit together here. LoginIn15Minutes is a plain member like
        /// the rest, and its name carries no value or timing for the enum itself.
        /// </summary>
        FailedToSignupToDataSharing,
        AdminDoesntHaveEmail,
        WrongCredentials,
        ThereIsMoreThanOneAdmin,
        FailedToSigninToDataSharing,
        LoginIn15Minutes,

        GroupRoutineEventNotFound,
        GroupNotFound,
        UnsupportedEventType,
        InvalidStartTime,
        DuplicatedGroups,
        GroupWithAssignedBulls,
        BullAssignedToGroup,

        NoteNameIsMissing,
        NoteNotFound,

        /// <summary>
        /// Favorite report codes here come after NumOfFavoriteReportsLowerThanMin, which sits much
        /// earlier. Related checks therefore span distant, non-adjacent values.
        /// </summary>
        InvalidNewFavoriteType,
        InvalidCategory,

        NewFavoriteKpiOfWrongCategory,

        /// <summary>
        /// A lowercase initial is part of the member name, so it must match exactly wherever enum
        /// names are compared as text.
        /// </summary>
        invalidFavoriteToDeleteType,
        FavoriteKpiToDeleteOfWrongCategory,

        NoFavoriteKpiIsSet,
        ADifferentFavoriteKpiIsSet,

        /// <summary>
        /// A trailing comma is allowed. Append new codes after this one to keep existing values
        /// stable.
        /// </summary>
        GroupNameGreaterThanMaxLength,
        /// <summary>
        /// Members from here to the end are appended after GroupNameGreaterThanMaxLength. Several
        /// repeat ideas found earlier, such as required or invalid group number, yet each still
        /// gets a new, higher value.
        /// </summary>
        AbortionDateNotValid,
        AnimalValueIsEmpty,
        AssignTagIdRequired,
        CalvingAndConceptionAreNotCompatible,
        CalvingInTooSoon,
        ChooseCalvingGroup,
        ChooseChangeGroup,
        ChooseDryOffReason,
        ChooseInseminationSource,
        DateNotInFuture,
        DateNotInPast,
        DateNotValid,
        DateNotWithinTimeRange,
        DateOutSideHerdStartDate,
        GroupBranchByIdAgainstScenarioByAgainstScenario,
        GroupBranchExistById,
        GroupBranchIdNotValid,
        /// <summary>
        /// GroupNameExist and GroupNumberExist each have ByName variants on the next lines. All
        /// four are independent values, so the caller picks the exact one.
        /// </summary>
        GroupNameExist,
        GroupNameExistByName,
        GroupNameMaxLength,
        GroupNameNotValid,
        GroupNumberExist,
        GroupNumberExistByName,
        GroupNumberMaxLength,
        GroupNumberNotExistInThisBranch,
        GroupNumberNotValid,
        HeatIndexNotValid,
        InvalidBranchNumber,
        InvalidEndEventDate,
        InvalidGroupName,
        InvalidGroupNumber,
        InvalidStartEventDate,
        IsGroupExistByName,
        IvalidGroupNumber,
        IvalidHeatIndex,
        MustDifferentNewOldGroup,
        NewbornBirthWeightMustBeLonger,
        NewbornBirthWeightNot10PercentHeavier,
        PrematurityWeight,
        RenrevelTag,
        RequiredBranchNumber,
        RequiredGroupName,
        RequiredGroupNumber,
        /// <summary>
        /// WeaningWeight holds the highest value. The next appended code gets that value plus one.
        /// C# still accepts an integer cast beyond the last member, but such a value matches no
        /// named member and prints as a bare number.
        /// </summary>
        WeaningWeight,
    }
}
