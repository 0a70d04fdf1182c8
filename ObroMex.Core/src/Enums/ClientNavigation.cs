/*
 * Client navigation targets, with None as the DefaultValue fallback.
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(ClientNavigation.None)]
    public enum ClientNavigation
    {
        None,   // DefaultValue
        ReportsEvents
    }
}
