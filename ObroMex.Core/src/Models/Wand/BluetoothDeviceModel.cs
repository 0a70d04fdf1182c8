/*
 * Holds a Bluetooth device's display name and address as two settable strings.
 */
namespace ObroMex.Core.Models.Wand
{
    public class BluetoothDeviceModel
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }
}
