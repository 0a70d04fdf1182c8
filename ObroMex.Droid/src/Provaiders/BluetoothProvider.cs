/*
 * Wraps the Android Bluetooth adapter to list bonded devices, open one RFCOMM socket to a bonded
 * device, and send and read ASCII text over that socket. Every public call does its work inside
 * Task.Run and reports problems as a BluetoothError value instead of throwing.
 * RefreshBluetoothAdapter re-reads the default adapter into a shared field before any listing or
 * connecting. Connect stores the opened socket in a second field, which SendCommand, ReadData and
 * Disconnect then use, so only a successful Connect lets the other calls return None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Wand;
using Java.IO;
using Java.Util;
using MvvmCross;

namespace ObroMex.Droid.Provaiders
{
    public class BluetoothProvider : IBluetoothProvider
    {
        /// <summary>
        /// Re-read by RefreshBluetoothAdapter on each list or connect, so it holds the adapter as
        /// of the latest such call.
        /// </summary>
        private BluetoothAdapter _adapter;
        /// <summary>
        /// Set by Connect and shared by SendCommand, ReadData and Disconnect; Disconnect closes the
        /// socket but keeps the reference, so later calls find IsConnected false and return
        /// FailedToConnect.
        /// </summary>
        private BluetoothSocket _bluetoothSocket;
        private ILogService _logService;
        /// <summary>
        /// Resolved from the MvvmCross container on first use, then cached for later calls.
        /// </summary>
        private ILogService LogService => _logService ?? (_logService = Mvx.IoCProvider.Resolve<ILogService>());
        
        /// <summary>
        /// Returns an empty list and the adapter error when there is no adapter. When the adapter
        /// exists but is disabled, it still lists bonded devices together with the BluetoothIsOff
        /// error.
        /// </summary>
        public Task<(List<BluetoothDeviceModel> pairedList, BluetoothError err)> GetPairedList()
        {
            return Task.Run(async () =>
            {
                var pairedList = new List<BluetoothDeviceModel>();

                var err = await RefreshBluetoothAdapter();

                if (_adapter == null)
                {
                    return (pairedList, err);
                }

                // Each bonded device becomes a model holding only its name and address; no
                // discovery scan runs, so unpaired devices never appear in the list.
                pairedList.AddRange(_adapter.BondedDevices.Select(bondedDevice => new BluetoothDeviceModel
                {
                    Name = bondedDevice.Name,
                    Address = bondedDevice.Address
                }));

                return (pairedList, err);
            });
        }

        public Task<BluetoothError> Connect(string address)
        {
            return Task.Run(async () =>
            {
                try
                {
                    // GetDevice refreshes the adapter first, so a disabled adapter is reported
                    // here as BluetoothIsOff, not FailedToConnect.
                    var (device, err) = await GetDevice(address);

                    if (err != BluetoothError.None)
                    {
                        LogService.Info("WAND", $"Unable to connect to device {address}. Error type = {err}'");
                        return err;
                    }

                    if (device == null)
                    {
                        LogService.Info("WAND", $"Unable to connect to device {address}");
                        return BluetoothError.FailedToConnect;
                    }

                    // These are the service UUIDs the device advertises; only the first one is
                    // used below to open the socket.
                    var uuids = device.GetUuids();

                    if (uuids == null || uuids.Length == 0)
                    {
                        LogService.Info("WAND", "Unable to get Uuids");
                        return BluetoothError.FailedToConnect;
                    }

                    // Converts the Android ParcelUuid to a Java UUID through its string form,
                    // because CreateRfcommSocketToServiceRecord takes a Java UUID.
                    var uuid = UUID.FromString(uuids.First().ToString());
                    // Replaces the field's reference with a new socket, which is not yet connected
                    // at this point.
                    _bluetoothSocket = device.CreateRfcommSocketToServiceRecord(uuid);

                    if (_bluetoothSocket == null)
                    {
                        LogService.Info("WAND", "Bluetooth Socket is NULL");
                        return BluetoothError.FailedToConnect;
                    }

                    // Connect blocks until the link is up or it throws; any exception from the
                    // whole attempt becomes FailedToConnect and is not logged.
                    _bluetoothSocket.Connect();

                    return BluetoothError.None;
                }
                catch
                {
                    return BluetoothError.FailedToConnect;
                }
            });
        }

        public async Task Disconnect()
        {
            await Task.Run(() =>
            {
                _bluetoothSocket?.Close();
            });
        }

        public Task<BluetoothError> SendCommand(string command)
        {
            return Task.Run(() =>
            {
                try
                {
                    // There is no null check here; calling this before Connect throws, and the
                    // catch turns that into a logged FailedToConnect.
                    if (!_bluetoothSocket.IsConnected)
                    {
                        return BluetoothError.FailedToConnect;
                    }

                    // Encoding.ASCII turns any character outside 0-127 into '?', so a command
                    // arrives unchanged only if it is plain ASCII.
                    var buffer = Encoding.ASCII.GetBytes(command);
                    _bluetoothSocket.OutputStream?.Write(buffer, 0, buffer.Length);

                    return BluetoothError.None;
                }
                catch (Exception exception)
                {
                    this.LogService.HandleException(exception);
                    return BluetoothError.FailedToConnect;
                }
            });
        }

        public Task<(string data, BluetoothError err)> ReadData()
        {
            return Task.Run(() =>
            {
                try
                {
                    if (_bluetoothSocket == null || _bluetoothSocket.IsConnected == false)
                    {
                        return (null, BluetoothError.FailedToConnect);
                    }

                    var byteData = new byte[1024];
                    // One read fills at most 1024 bytes of the fresh zero-filled buffer; any bytes
                    // it does not fill stay zero and are stripped after decoding.
                    _bluetoothSocket.InputStream?.Read(byteData, 0, byteData.Length);

                    var data = Encoding.ASCII.GetString(byteData);

                    // Remove the empty characters before return
                    return (data.Replace("\0", string.Empty), BluetoothError.None);
                }
                catch (IOException) { }
                catch (Exception exception)
                {
                    this.LogService.HandleException(exception);
                }

                // Reached after a Java IOException, which is returned without logging, or after
                // any other exception, which is logged first.
                return ((string)null, BluetoothError.FailedToConnect);
            });
        }

        public Task GoToSettings()
        {
            return Task.Run(() =>
            {
                // Opens the system Bluetooth settings screen; NewTask is required because the
                // activity is started from the application context rather than from an activity.
                var intent = new Intent();
                intent.SetAction(Android.Provider.Settings.ActionBluetoothSettings);
                intent.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            });
        }

        private Task<BluetoothError> RefreshBluetoothAdapter()
        {
            return Task.Run(() =>
            {
                // DefaultAdapter is null on devices without Bluetooth hardware; that case and a
                // disabled adapter both map to BluetoothIsOff.
                _adapter = BluetoothAdapter.DefaultAdapter;

                if (_adapter == null)
                {
                    LogService.Info("WAND", "Bluetooth adapter is NULL");
                    return BluetoothError.BluetoothIsOff;
                }

                if (_adapter.IsEnabled == false)
                {
                    LogService.Info("WAND", "Bluetooth adapter is Disabled");
                    return BluetoothError.BluetoothIsOff;
                }

                return BluetoothError.None;
            });
        }

        private async Task<(BluetoothDevice device, BluetoothError err)> GetDevice(string address)
        {
            var err = await RefreshBluetoothAdapter();
            if (err != BluetoothError.None)
            {
                return (null, err);
            }

            // Matches the exact address string among bonded devices only; with no match the device
            // is null and the error is None, and Connect then returns FailedToConnect.
            var device = _adapter?.BondedDevices?.FirstOrDefault(bd => bd.Address == address);

            return (device, BluetoothError.None);
        }
    }
}
