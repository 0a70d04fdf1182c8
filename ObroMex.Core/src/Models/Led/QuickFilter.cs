/*
 * Pairs a quick filter code with its default on or off state.
 */
namespace ObroMex.Core.Models.Led
{
    public class QuickFilter
    {
        public string Code { get; set; }
        public bool DefaultValue { get; set; }
    }
}
