/*
 * Wraps the platform Bluetooth link: list paired devices, connect by address, send command strings
 * and read data. Failures come back as a BluetoothError value, paired with the data where there is
 * any.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Wand;

namespace ObroMex.Core.IProviders
{
    public interface IBluetoothProvider
    {
        Task<(List<BluetoothDeviceModel> pairedList, BluetoothError err)> GetPairedList();

        Task<BluetoothError> Connect(string address);

        Task Disconnect();

        Task<BluetoothError> SendCommand(string command);

        Task<(string data, BluetoothError err)> ReadData();

        Task GoToSettings();
    }
}
