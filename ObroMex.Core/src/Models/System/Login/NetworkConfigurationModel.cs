/*
 * Network settings held as strings: address, subnet and default gateway.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.System.Login
{
public class NetworkConfigurationModel
{
    public string Ip             { get; set; }
    public string Subnet         { get; set; }
    public string DefaultGateway { get; set; }
}
}
