/*
 * Drives a Bluetooth wand through the injected provider, sending text commands that end in CR LF
 * and reading the replies. Initialize decides availability once: a cached "UseWand" flag, or else
 * a paired device whose name the helper accepts, which also sets the flag. ReadDataAsync buffers
 * partial chunks until a line ending arrives. GetVersion sends "v" and polls that reader for the
 * reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Wand;
using MvvmCross;

namespace ObroMex.Core.Services
{
    public class WandService : IWandService
    {
        private readonly IBluetoothProvider _bluetoothProvider;
        string _currentWandAddress;
        string _disconnectedWandAddress;

        public bool IsWandAvailable { get; private set; }

        /// <summary>
        /// Holds the chunks read so far that have not yet ended with CR LF. It is cleared when a
        /// complete chunk arrives.
        /// </summary>
        string _tempReceivedData = string.Empty;

        public WandService()
        {
            _bluetoothProvider = Mvx.IoCProvider.Resolve<IBluetoothProvider>();
        }

        #region IWandService implementation
        /// <summary>
        /// Because this is async void, callers cannot await it, and IsWandAvailable stays false
        /// until the check finishes.
        /// </summary>
        public async void Initialize()
        {
            IsWandAvailable = await CheckWandAvailable();
        }

        public async Task<(List<BluetoothDeviceModel> pairedDevices, BluetoothError bluetoothError)> GetPairedListAsync()
        {
            var result = await _bluetoothProvider.GetPairedList();
            // An empty but successful paired list is reported as NoPairedWand with an empty list.
            // A null list skips this branch and is returned as null.
            if (result.err == BluetoothError.None && result.pairedList?.Count == 0)
            {
                return (new List<BluetoothDeviceModel>(), BluetoothError.NoPairedWand);
            }

            return (result.pairedList?.Where(paired => WandDeviceHelper.IsWandByName(paired.Name)).ToList(), result.err);
        }

        public async Task<BluetoothError> ConnectAsync(string address)
        {
            _currentWandAddress = address;
            return await _bluetoothProvider.Connect(address);
        }

        public async Task DisconnectAsync()
        {
            _disconnectedWandAddress = _currentWandAddress;
            await _bluetoothProvider.Disconnect();
        }

        async Task<BluetoothError> SendCommandAsync(string command)
        {
            return await _bluetoothProvider.SendCommand(command);
        }

        public async Task<(string data, BluetoothError bluetoothError)> ReadDataAsync()
        {
            var (data, bluetoothError) = await _bluetoothProvider.ReadData();


            var receivedData = data;

            // A FailedToConnect read that follows DisconnectAsync on the same address is swallowed
            // once: the marker is cleared and (null, None) is returned.
            if (bluetoothError == BluetoothError.FailedToConnect && _disconnectedWandAddress == _currentWandAddress)
            {
                _disconnectedWandAddress = null;
                return (null, BluetoothError.None);
            }

            // Example: reads of "1.2" and then ".3\r\n" return null first, then "1.2.3\r\n". The
            // partial text waits in _tempReceivedData in between.
            if (!string.IsNullOrEmpty(receivedData))
            {
                if (!receivedData.EndsWith("\r\n"))
                {
                    _tempReceivedData += receivedData;
                    receivedData = null;
                }
                else
                {
                    receivedData = receivedData.Insert(0, _tempReceivedData);
                    _tempReceivedData = string.Empty;
                }
            }

            return (receivedData, bluetoothError);
        }

        public async Task GoToSettingsAsync()
        {
            await Task.Run(_bluetoothProvider.GoToSettings);
        }

        public async Task<BluetoothError> BeepAsync(int beepLength = 400, int gap = 400, int repeats = 1, bool withVibration = true)
        {
            // With the defaults the command is "beep 400 400 1 \r\n". Vibration with the same
            // timings is sent only if the beep succeeded, and its error then replaces the beep's.
            var command = $"beep {beepLength} {gap} {repeats} \r\n";
            var bluetoothError = await SendCommandAsync(command);

            if (bluetoothError == BluetoothError.None && withVibration)
            {
                bluetoothError = await VibrateAsync(beepLength, gap, repeats);
            }

            return bluetoothError;
        }

        public async Task<BluetoothError> DisplayText(string text)
        {
            var command = $"disp \"{text}\" IN M\r\n";
            return await SendCommandAsync(command);
        }

        public async Task<BluetoothError> VibrateAsync(int vibrationLength = 400, int gap = 400, int repeats = 1)
        {
            var command = $"vib {vibrationLength} {gap} {repeats} \r\n";
            return await SendCommandAsync(command);
        }

        public async Task<BluetoothError> ChangeReadModeAsync(int readMode)
        {
            var command = $"read_mode {readMode}\r\n";
            return await SendCommandAsync(command);
        }

        public async Task<Version> GetVersion()
        {
            Version result = null;
            if (await SendCommandAsync("v\r\n") == BluetoothError.None)
            {
                var (receivedData, bluetoothError) = await ReadDataAsync();

                var trimmedData = receivedData?.TrimEnd('\n', '\r');
                // Polls every 10 ms until a read fails or a line arrives that is not the wand echoing
                // the "v" command; there is no timeout, so this waits as long as the wand stays silent.
                while (bluetoothError == BluetoothError.None && (string.IsNullOrEmpty(trimmedData) || trimmedData == "v\r\n".TrimEnd('\n', '\r')))
                {
                    await Task.Delay(10);
                    (receivedData, bluetoothError) = await ReadDataAsync();
                    trimmedData = receivedData?.TrimEnd('\n', '\r');
                }

                if (bluetoothError == BluetoothError.None)
                {
                    // Each reply line is split on commas, and the loop stops at the first line
                    // whose first field parses as a Version. For example, "1.4.2,x" gives 1.4.2. A
                    // failed parse sets result to null.
                    foreach (var piece in receivedData.Split('\n'))
                    {
                        var subPieces = piece.Split(',');
                        if (subPieces.Length > 0)
                        {
                            if (Version.TryParse(subPieces[0], out result))
                            {
                                break;
                            }
                        };
                    }

                }
            };

            return result;
        }

        #endregion

        public void DisableWand()
        {
            // Clears availability for this instance only. The cached flag is left as it is, so a
            // later Initialize can turn availability back on.
            IsWandAvailable = false;
        }

        async Task<bool> CheckWandAvailable()
        {
            // Once a wand has been seen paired, later checks return true without querying
            // Bluetooth.
            if (await CacheHelper.GetObject<bool>("UseWand"))
                return true;

            var (pairedDevices, bluetoothError) = await GetPairedListAsync();

            var wandIsPaired = bluetoothError == BluetoothError.None && pairedDevices.Any();

            if (wandIsPaired)
            {
                await CacheHelper.InsertObject("UseWand", true);
            }

            return wandIsPaired;
        }
    }
}
