using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using MvvmCross;

namespace ObroMex.Core.Helpers
{
    public static class CacheHelper
    {
        private static readonly ILogService LogService = Mvx.IoCProvider.Resolve<ILogService>();

        /// <summary>
        /// These keys are stored as one dictionary keyed by farm id, so each farm keeps its own
        /// value under a single cache key; a cache clear also leaves them in place.
        /// </summary>
        private static readonly List<string> CrossFarmsKeys = new List<string>
        {
            "UpdateVersionRequested",
            "VersionIsReadyForInstallation",
            "InstallVersionRequested"
        };
        
        /// <summary>
        /// Keys that survive ClearCache, so login and app settings outlast a cache clear.
        /// </summary>
        private static readonly List<string> IgnoreClearList = new List<string>
        {
            "UserLoggedIn",
            "Password",
            "UserName",
            "FarmId",
            "AppEnvironment",
            "AppVerbosityLevel",
            "FarmModePlan",
            "UseWand",
            "UserLanguage"
        };

        /// <summary>
        /// Values under these keys are never logged on read or write.
        /// </summary>
        private static readonly List<string> DoNotLogList = new List<string>
        {
            "Password",
            "Outbox"
        };
        
        public static async Task<T> GetObject<T>(string key, Func<T> fetchFunc = null,
            CacheType cacheType = CacheType.UserAccount, bool ignoreCrossFarms = false, T fallBackValue = default(T))
        {
            return await Task.Run(async () =>
            {
                T finalResult = fallBackValue;

                // The inner call passes ignoreCrossFarms = true so it reads the whole dictionary
                // instead of recursing into this branch again.
                if (CrossFarmsKeys.Contains(key) && !ignoreCrossFarms)
                {
                    //This key is valid for every farm, get the items dictionary then get the value for current farm
                    var crossFarmsDictionary = await GetObject<Dictionary<string, T>>(key, null, cacheType, true);
                    var farmId = Mvx.IoCProvider.Resolve<ILoginService>().FarmId;
                    // A missing dictionary or a farm with no entry yields fallBackValue; fetchFunc
                    // is never used for these keys.
                    if (crossFarmsDictionary != null && crossFarmsDictionary.ContainsKey(farmId))
                        finalResult = crossFarmsDictionary[farmId];

                    return finalResult;
                }

                // With no fetchFunc a missing key is created holding fallBackValue, so later reads
                // return it from the cache.
                fetchFunc = fetchFunc ?? (() => finalResult);
                var cachedValue =
                    await GetBlobCache(cacheType).GetOrCreateObject(key, fetchFunc).GetAwaiter();

                finalResult = cachedValue;
                
                if(!DoNotLogList.Contains(key))
                    LogService.Info("CACHE", $"Getting data from cache:\nKey = '{key}'\nType = '{typeof(T).Name}'\nValue = '{finalResult}'");
                
                return finalResult;
            });
        }

        private static IBlobCache GetBlobCache(CacheType cacheType)
        {
            switch (cacheType)
                {
                    case CacheType.Secure: return BlobCache.Secure;
                    case CacheType.Memory: return BlobCache.InMemory;
                    case CacheType.UserAccount: return BlobCache.UserAccount;
                    case CacheType.LocalMachine: return BlobCache.LocalMachine;
                    // Unknown cache types fall back to UserAccount after logging.
                    default:
                        LogService.LogInfoAndBreak($"Missing cacheType {cacheType}"); 
                        return BlobCache.UserAccount;
                }
        }

        public static Task InsertObject<T>(string key, T toInsert, CacheType cacheType = CacheType.UserAccount,
            bool ignoreCrossFarms = false)
        {
            return Task.Run(async () =>
            {
                // Read-modify-write of the shared dictionary: calls for the same key that overlap
                // can lose one farm's update.
                if (CrossFarmsKeys.Contains(key) && !ignoreCrossFarms)
                {
                    //This key is going to be valid for every farm, get the items dictionary and add the new item inside with the farm id
                    var existingItems =
                        await GetObject<Dictionary<string, T>>(key, null, cacheType, true);
                    var farmId = Mvx.IoCProvider.Resolve<ILoginService>().FarmId;

                    if (existingItems == null)
                        existingItems = new Dictionary<string, T>();

                    if (existingItems.ContainsKey(farmId))
                        existingItems[farmId] = toInsert;
                    else
                        existingItems.Add(farmId, toInsert);

                    // The recursive call passes ignoreCrossFarms = true so the dictionary is
                    // written as a plain value.
                    await InsertObject(key, existingItems, cacheType, true);

                    return;
                }

                await GetBlobCache(cacheType).InsertObject(key, toInsert).GetAwaiter();
                
                if(!DoNotLogList.Contains(key))
                    LogService.Info("CACHE", $"Saving data to cache:\nKey = '{key}'\nType = '{typeof(T).Name}'\nValue = '{toInsert}'");
            });
        }

        private static async Task ClearBlob(IBlobCache blobCache)
        {
            try
            {
                var keys = await blobCache.GetAllKeys().GetAwaiter();

                foreach (var key in keys)
                {
                    // Preserved and cross-farm keys are skipped so that a clear keeps login state
                    // and per-farm version flags.
                    if(IgnoreClearList.Contains(key) || CrossFarmsKeys.Contains(key))
                        continue;

                    await blobCache.Invalidate(key).GetAwaiter();
                }
            }
            catch (Exception exception)
            {
                LogService.HandleException(exception);
            }
        }
        
        /// <summary>
        /// The in-memory cache is not cleared here.
        /// </summary>
        public static async Task ClearCache()
        {
            await ClearBlob(BlobCache.LocalMachine);
            await ClearBlob(BlobCache.Secure);
            await ClearBlob(BlobCache.UserAccount);

            LogService.Info("CACHE", $"Data cleared from cache");
        }
        
        /// <summary>
        /// Only LocalMachine is checked, whatever cache the key was written to.
        /// </summary>
        public static async Task<bool> HasKey(string key)
        {
            return (await BlobCache.LocalMachine.GetAllKeys().GetAwaiter()).Any(k => k == key);
        }
    }
}
