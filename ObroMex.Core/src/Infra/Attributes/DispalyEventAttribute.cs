/*
 * Attribute attaching a display key, optional IsDefault flag and TranslateKey to classes, structs
 * or properties; several may be applied to one target.
 */
using System;

namespace ObroMex.Core.Infra.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property, AllowMultiple = true)]
    public class DispalyEventAttribute : Attribute
    {
        public DispalyEventAttribute(string displayKey)
        {
            DisplayKey = displayKey;
        }

        public string DisplayKey { get; set; }

        public bool IsDefault { get; set; }

        public string TranslateKey { get; set; }
    }
}
