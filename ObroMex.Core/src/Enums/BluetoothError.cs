/*
 * Error results paired with wand lists; None is value 0.
 */
namespace ObroMex.Core.Enums
{
    public enum BluetoothError
    {
        None,
        FailedToConnect,
        NoPairedWand,
        BluetoothIsOff,
        WandNotCompatible,
        UnsupportedAction
    }
}
