/*
 * Holds a single flag saying whether an LED task is enabled.
 */
namespace ObroMex.Core.Models.Led
{
    public class LedTaskEnabledModel
    {
        public bool IsEnabled { get; set; }
    }
}
