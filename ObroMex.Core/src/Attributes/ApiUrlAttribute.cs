/*
 * Holds a method's relative API URL, which AttributeDettacher reads back.
 */
using System;

namespace ObroMex.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ApiUrlAttribute : Attribute
    {
        public string Url { get; }

        public ApiUrlAttribute(string url) => Url = url;
    }
}
