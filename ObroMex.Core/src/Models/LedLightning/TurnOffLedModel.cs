/*
 * Lists the integer ids of the animals whose LEDs are to be turned off.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.LedLightning
{
    public class TurnOffLedModel
    {
        public List<int> AnimalIds { get; set; }
    }
}
