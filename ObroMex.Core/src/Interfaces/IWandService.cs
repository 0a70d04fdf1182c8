/*
 * Controls the wand over Bluetooth: list paired devices, connect, read data, beep, show text,
 * change read mode and get the version. Most calls return a BluetoothError. Initialize,
 * DisableWand and IsWandAvailable manage whether the wand can be used.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Wand;

namespace ObroMex.Core.Interfaces
{
    public interface IWandService
    {
        Task<(List<BluetoothDeviceModel> pairedDevices, BluetoothError bluetoothError)> GetPairedListAsync();

        Task<BluetoothError> ConnectAsync(string address);

        Task DisconnectAsync();

        Task<(string data, BluetoothError bluetoothError)> ReadDataAsync();

        Task GoToSettingsAsync();

        /// <summary>
        /// With the defaults, the wand gives one beep of length 400 with a 400 gap and vibration
        /// on.
        /// </summary>
        Task<BluetoothError> BeepAsync(int beepLength = 400, int gap = 400, int repeats = 1, bool withVibration = true);

        Task<BluetoothError> DisplayText(string text);

        /// <summary>
        /// readMode is a plain int. The WandReadMode values run from 1 to 3.
        /// </summary>
        Task<BluetoothError> ChangeReadModeAsync(int readMode);

        void Initialize();
        Task<System.Version> GetVersion();

        bool IsWandAvailable { get; }

        void DisableWand();
    }
}
