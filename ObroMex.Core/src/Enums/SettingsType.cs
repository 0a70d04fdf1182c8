/*
 * Lists the kinds of settings the app distinguishes, from Language to DialogTesterRunner.
 */
using ObroMex.Core.Interfaces;

namespace ObroMex.Core.Enums
{
    public enum SettingsType
    {
        Language,
        LedOperation,
        RegulatoryInformation,
        GroupsRoutineEvents,
        DataSharing,
        UserFarmRole,
        DialogTesterRunner
    }
}
