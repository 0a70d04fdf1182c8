// Stand-in for MvvmCross localization and its JSON localization plugin: only the members ObroMex calls.
using System.Collections.Concurrent;
using System.Collections.Generic;
using MvvmCross.Localization;

namespace MvvmCross.Localization
{
    /// <summary>
    /// Declares the text lookup contract and keeps texts in a concurrent dictionary, keyed by
    /// namespace, type and name joined with '|' and filled through the protected AddOrReplace;
    /// TryGetText reports a missing text without masking.
    /// </summary>
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
        bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name);
    }
}

namespace MvvmCross.Plugin.JsonLocalization
{
    // Texts kept in memory under (namespace, type, name).
    public class MvxDictionaryTextProvider : IMvxTextProvider
    {
        private readonly ConcurrentDictionary<string, string> _entries = new ConcurrentDictionary<string, string>();
        private readonly bool _maskErrors;

        public MvxDictionaryTextProvider(bool maskErrors)
        {
            _maskErrors = maskErrors;
        }

        private static string Key(string namespaceKey, string typeKey, string name) => namespaceKey + "|" + typeKey + "|" + name;

        protected void AddOrReplace(string namespaceKey, string typeKey, string name, string value)
        {
            _entries[Key(namespaceKey, typeKey, name)] = value;
        }

        // A missing text gives its name when errors are masked, else a KeyNotFoundException.
        public virtual string GetText(string namespaceKey, string typeKey, string name)
        {
            if (_entries.TryGetValue(Key(namespaceKey, typeKey, name), out var value))
            {
                return value;
            }

            if (_maskErrors)
            {
                return name;
            }

            throw new KeyNotFoundException("No text for " + namespaceKey + "." + typeKey + "." + name);
        }

        public bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name)
        {
            return _entries.TryGetValue(Key(namespaceKey, typeKey, name), out textValue);
        }
    }
}
