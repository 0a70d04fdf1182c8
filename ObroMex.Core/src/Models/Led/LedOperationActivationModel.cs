/*
 * Holds a single flag saying whether LED operation activation is enabled.
 */
namespace ObroMex.Core.Models.Led
{
    public class LedOperationActivationModel
    {
        public bool IsEnabled { get; set; }
    }
}
