/*
 * Alert kinds spanning animal distress and calving, tag faults, group routines, connectivity,
 * backup, herd-management sync and sorting gate failures, with Null as the zero member.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(Null)]
    public enum AlertLocalization
    {
        Null = 0,
        /// <summary>
        /// Distress is 1. Every value is implicit by position, so inserting a member renumbers all
        /// those after it.
        /// </summary>
        Distress,
        ModeratePreCalving,
        LowBattery,
        Unassigned,
        NotOnAnimal,
        NoIdFromAssignment,
        StuckInEar,
        GroupRoutine,
        PreCalving,
        PostCalving,
        NoTagData,
        DDConnectivityFailure,
        FailedConfiguringAntenna,
        UpdateSystemSoftware,
        CloudDisconnected,
        NoHerdManagementSync,
        HerdManagementSyncIssues,
        HerdManagementDuplicateEntities,
        LocalBackupError,
        CloudBackupError,
        SGRTSConnectivityFailure,
        OutdatedData,
        FailedConfiguringSortingRTS,
        SGRTSJmsConnectivityFailure,
        SGUnableToSortCows
    }
}
