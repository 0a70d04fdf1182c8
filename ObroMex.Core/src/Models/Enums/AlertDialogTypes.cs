/*
 * Alert dialog kinds for update and install states, a failed update and data-sharing processing,
 * with Null (0) as what default yields.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(Null)]
    public enum AlertDialogTypes
    {
        Null = 0,

        UpdateVersionRequiredCantUpdate,

        UpdateVersionRequired,

        UpdateVersionProcessing,

        InstallVersionRequired,

        InstallVersionProcessing,

        UpdateVersionFailed,

        DataSharingProcessing
    }
}
