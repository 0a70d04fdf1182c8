/*
 * A plain pair of name and value strings for one event detail.
 */
namespace ObroMex.Core.Models.Cows
{
    public class EventDetailsItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
