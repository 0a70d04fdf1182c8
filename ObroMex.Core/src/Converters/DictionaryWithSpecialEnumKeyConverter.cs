using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Newtonsoft.Json;

namespace ObroMex.Core.Converters
{
    /// <summary>
    /// When try to parse Dictionary with enum key , you might asked because of invalid enum name value 
    /// , that happened from server that has version lower than mobile. this converter purpose it to 
    /// avoid parsing unkown enum as a key .
    /// </summary>
    public class DictionaryWithSpecialEnumKeyConverter<TEnumKey, TValue> : JsonConverter where TEnumKey : struct
      where TValue : class
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                return;
            }
            serializer.Serialize(writer, value);
        }

        /// <summary>
        /// Keys are read as strings first so an unknown name is dropped instead of making the whole
        /// dictionary fail.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // first point is ignore from null value because of mapping different type, so in this case will return null
            if (reader.TokenType == JsonToken.Null) return null;
            IDictionary newDict = new Dictionary<string, TValue>();
            IDictionary originalDict = new Dictionary<TEnumKey, TValue>();
            // first populate dictionary with string as key
            serializer.Populate(reader, newDict);
            // x) try to process key from default
            DefaultValueAttribute defaultAttribute = typeof(TEnumKey).GetTypeInfo().GetCustomAttribute<DefaultValueAttribute>();
            // Stays empty when the enum has no DefaultValue attribute, so then no key is excluded
            // by this check.
            string defaultEnumName = "";
            if (defaultAttribute is object)
            {
                defaultEnumName = defaultAttribute.Value.ToString().ToLower().Trim();
            }
            foreach (DictionaryEntry kvPair in newDict)
            {
                // Keys are lowercased and trimmed, and matching is case-insensitive, so "Sex" and
                // " sex " give the same key; a later duplicate makes Add throw.
                var keyName = kvPair.Key.ToString().ToLower().Trim();
                // xx) try parse string and convert to enum as a key for our
                // original dictionary
                if (keyName != defaultEnumName && Enum.TryParse(keyName, true, out TEnumKey enumKey))
                {
                    // A value of a type other than TValue is stored as null.
                    originalDict.Add(enumKey, kvPair.Value as TValue);
                }
            }

            return originalDict;
        }

        /// <summary>
        /// Accepts any type; it must only be applied to dictionary members with enum keys.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }
}
