// Stand-in for Akavache: key/value caches, kept as one JSON file per key under the device's data
// folder (LocalApplicationData/ApplicationName/BlobCache/<cache>), or in memory for InMemory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace Akavache
{
    public interface IBlobCache
    {
        IObservable<IEnumerable<string>> GetAllKeys();

        IObservable<Unit> Invalidate(string key);

        internal bool TryRead(string key, out string json);

        internal void Write(string key, string json);
    }

    public static class BlobCache
    {
        private static readonly object Gate = new object();
        private static IBlobCache _inMemory;

        public static string ApplicationName { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache";

        public static IBlobCache LocalMachine { get; } = new FileBlobCache(nameof(LocalMachine));

        public static IBlobCache UserAccount { get; } = new FileBlobCache(nameof(UserAccount));

        // Kept like the other file caches, in the app's private data folder; nothing is encrypted.
        public static IBlobCache Secure { get; } = new FileBlobCache(nameof(Secure));

        public static IBlobCache InMemory
        {
            get
            {
                lock (Gate)
                    return _inMemory ?? (_inMemory = new MemoryBlobCache());
            }
        }

        // Called once per app start: the in-memory cache starts empty, as in a new process. The file
        // caches need no set-up; they find their folder on every call, so they follow the data
        // folder that LocalApplicationData points at.
        public static void EnsureInitialized()
        {
            lock (Gate)
                _inMemory = new MemoryBlobCache();
        }
    }

    public static class BlobCacheExtensions
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };

        public static IObservable<T> GetOrCreateObject<T>(this IBlobCache blobCache, string key, Func<T> fetchFunc)
        {
            try
            {
                if (blobCache.TryRead(key, out var json))
                {
                    try
                    {
                        return Observable.Return(JsonConvert.DeserializeObject<T>(json, Settings));
                    }
                    catch (JsonException)
                    {
                        // A value that no longer reads as T is replaced by a fresh one.
                    }
                }
                var value = fetchFunc();
                blobCache.Write(key, JsonConvert.SerializeObject(value, Settings));
                return Observable.Return(value);
            }
            catch (Exception ex)
            {
                return Observable.Throw<T>(ex);
            }
        }

        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value)
        {
            try
            {
                blobCache.Write(key, JsonConvert.SerializeObject(value, Settings));
                return Observable.Return(Unit.Default);
            }
            catch (Exception ex)
            {
                return Observable.Throw<Unit>(ex);
            }
        }
    }

    internal sealed class MemoryBlobCache : IBlobCache
    {
        private readonly ConcurrentDictionary<string, string> _values = new ConcurrentDictionary<string, string>();

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return Observable.Return<IEnumerable<string>>(_values.Keys.ToList());
        }

        public IObservable<Unit> Invalidate(string key)
        {
            _values.TryRemove(key, out _);
            return Observable.Return(Unit.Default);
        }

        bool IBlobCache.TryRead(string key, out string json)
        {
            return _values.TryGetValue(key, out json);
        }

        void IBlobCache.Write(string key, string json)
        {
            _values[key] = json;
        }
    }

    internal sealed class FileBlobCache : IBlobCache
    {
        private const string Extension = ".json";
        private readonly string _name;
        private readonly object _lock = new object();

        internal FileBlobCache(string name)
        {
            _name = name;
        }

        // DoNotVerify: the data folder may not exist yet on a fresh install.
        private string Folder => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            BlobCache.ApplicationName, "BlobCache", _name);

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            try
            {
                lock (_lock)
                {
                    var folder = Folder;
                    IEnumerable<string> keys = Directory.Exists(folder)
                        ? Directory.GetFiles(folder, "*" + Extension).Select(f => KeyOf(Path.GetFileName(f))).ToList()
                        : new List<string>();
                    return Observable.Return(keys);
                }
            }
            catch (Exception ex)
            {
                return Observable.Throw<IEnumerable<string>>(ex);
            }
        }

        public IObservable<Unit> Invalidate(string key)
        {
            try
            {
                lock (_lock)
                    File.Delete(PathOf(key));
                return Observable.Return(Unit.Default);
            }
            catch (Exception ex)
            {
                return Observable.Throw<Unit>(ex);
            }
        }

        bool IBlobCache.TryRead(string key, out string json)
        {
            lock (_lock)
            {
                var path = PathOf(key);
                json = File.Exists(path) ? File.ReadAllText(path) : null;
                return json != null;
            }
        }

        // Written to a temporary file first and then moved over the old one, so a value is either
        // the old or the new one even if the process dies mid-write.
        void IBlobCache.Write(string key, string json)
        {
            lock (_lock)
            {
                var path = PathOf(key);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var temp = path + ".tmp";
                File.WriteAllText(temp, json);
                File.Move(temp, path, true);
            }
        }

        private string PathOf(string key)
        {
            return Path.Combine(Folder, FileNameOf(key));
        }

        // Letters, digits, '-' and '_' stay as they are; every other UTF-8 byte becomes %XX, so any
        // key gives a safe file name and the key can be read back from it.
        private static string FileNameOf(string key)
        {
            var name = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(key ?? throw new ArgumentNullException(nameof(key))))
            {
                if (b < 128 && (char.IsLetterOrDigit((char)b) || b == '-' || b == '_'))
                    name.Append((char)b);
                else
                    name.Append('%').Append(b.ToString("X2"));
            }
            return name.Append(Extension).ToString();
        }

        private static string KeyOf(string fileName)
        {
            return Uri.UnescapeDataString(fileName.Substring(0, fileName.Length - Extension.Length));
        }
    }
}
