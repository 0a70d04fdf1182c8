/*
 * Keeps the selected Bluetooth wand in static state and persists it in the user-account cache
 * under "LastWandDevice". InitializeHelper must run first. It resolves the wand service that
 * GetWands and SetCurrent(string) use. It then restores the cached device or, when none is cached,
 * picks the first paired wand and saves it. GetWandType classifies a device name by its prefix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Wand;
using MvvmCross;

namespace ObroMex.Core.Helpers
{
    public static class WandDeviceHelper
    {
        public static BluetoothDeviceModel CurrentWandDevice { get; private set; }

        /// <summary>
        /// Null until InitializeHelper runs; GetWands and the address overload of SetCurrent
        /// dereference it.
        /// </summary>
        static IWandService _wandService;

        public static async Task InitializeHelper()
        {
            if (_wandService == null)
            {
                _wandService = Mvx.IoCProvider.Resolve<IWandService>();
            }
            CurrentWandDevice = await CacheHelper.GetObject<BluetoothDeviceModel>(
                "LastWandDevice", cacheType: CacheType.UserAccount);

            if (CurrentWandDevice == null)
            {
                // A null or empty paired list leaves CurrentWandDevice null, and nothing is
                // cached.
                CurrentWandDevice = (await GetWands()).Item1?.FirstOrDefault();
                if (CurrentWandDevice != null)
                {
                    await SetCurrent(CurrentWandDevice);
                }
            }
        }

        public static async Task<(List<BluetoothDeviceModel>, BluetoothError)> GetWands() => await _wandService.GetPairedListAsync();

        public static async Task SetCurrent(string address)
        {
            // An address with no paired match yields null, which is then stored as current and
            // cached.
            var bt = (await _wandService.GetPairedListAsync()).Item1?.FirstOrDefault(device => device.Address == address);
            await SetCurrent(bt);
        }

        public static async Task SetCurrent(BluetoothDeviceModel bluetoothDevice)
        {
            CurrentWandDevice = bluetoothDevice;
            await CacheHelper.InsertObject<BluetoothDeviceModel>(
                                "LastWandDevice",
                                CurrentWandDevice, CacheType.UserAccount);
        }

        public static bool IsWandByName(string name)
        {
            return GetWandType(name) != WandType.Unknown;
        }

        public static WandType GetWandType(string wandName)
        {
            // The Valbelio prefixes are checked first, so a name matching both lists is classed as
            // Allflex.
            if (RegexHelper.StartWith(wandName, AppConsts.Wand.ValbelioStartingNames))
            {
                return WandType.Allflex;
            }

            if (RegexHelper.StartWith(wandName, AppConsts.Wand.AgridentStartingNames))
            {
                return WandType.Agrident;
            }

            return WandType.Unknown;
        }
    }
}
