/*
 * A software version string with its version type.
 */
using Newtonsoft.Json;
using System;

namespace ObroMex.Core.Models.System.Login
{
    public class SoftwareBatchModel
    {
        public string Version { get; set; }
        public string VersionType { get; set; }
    }
}
