/*
 * Lists three platforms numbered from zero in declaration order: IOS is 0.
 */
namespace ObroMex.Core.Enums
{
    public enum DeviceOperationSystem
    {
        IOS,
        Android,
        UWP
    }
}
