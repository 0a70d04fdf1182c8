/*
 * Maps outbox keys to strings, using DictionaryWithSpecialEnumKeyConverter to read and write the
 * enum-keyed dictionary in JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ObroMex.Core.Converters;

namespace ObroMex.Core.Models.Outbox
{
    public class OutboxModel
    {
        [JsonConverter(typeof(DictionaryWithSpecialEnumKeyConverter<OutboxKey, string>))]
        public Dictionary<OutboxKey,string> Polls { get; set; }
    }
}
