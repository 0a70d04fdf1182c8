// Stand-in for ModernHttpClient: the native HTTP handler is .NET's own handler here.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
