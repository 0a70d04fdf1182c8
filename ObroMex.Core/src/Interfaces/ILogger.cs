/*
 * Logging contract: info, warn and error messages by tag and text, a minimum verbosity level, and
 * device strings by key.
 */
using ObroMex.Core.Enums;

namespace ObroMex.Core.Interfaces
{
    public interface ILogger
    {
         VerbosityLevel MinVerbosityLevel { get; set; }

         void Info(string tag, string text);

         void Warn(string tag, string text);

         void Error(string tag, string text);

         void SetDeviceString(string key, string val);
    }
}
