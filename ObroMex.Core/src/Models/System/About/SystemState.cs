/*
 * System states; InActive is zero, so an unset value reads as inactive.
 */
namespace ObroMex.Core.Models.System.About
{
    public enum SystemState
    {
        InActive,
        Active,
        Trial,
        Suspend
    }
}
