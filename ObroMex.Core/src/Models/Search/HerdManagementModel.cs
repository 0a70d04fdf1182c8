/*
 * Holds a herd-management mode for search: an integration flag, a device type string and a list of
 * herd names. All three are plain settable values.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Search
{
    public class HerdManagementModel
    {
        #region Properties

        public HerdManagementMode Mode { get; set; }

        #endregion

        public class HerdManagementMode
        {
            #region Properties
            public bool IsIntegration { get; set; }
            public string DeviceType { get; set; }
            public List<string> Herds { get; set; } 
            #endregion
        }
    }
}
