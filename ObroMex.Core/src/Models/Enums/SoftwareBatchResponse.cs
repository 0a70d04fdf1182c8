/*
 * Software batch outcomes numbered implicitly after Null (0), from ActiveVersionLessThanCurrent
 * (1) to NotSupportedDevice (4).
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(Null)]
    public enum SoftwareBatchResponse
    {
        Null = 0,
        ActiveVersionLessThanCurrent,
        Valid,
        BatchAlreadyExists,
        NotSupportedDevice
    }
}
