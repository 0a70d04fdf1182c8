/*
 * An Id, Value and untyped Key for a choice list; ToString returns Value, so text display shows
 * it.
 */
namespace ObroMex.Core.Models.Events
{
    public class SelectableItemModel
    {
        public int Id { get; set; }
        public string Value { get; set; }
        public object Key { get; set; }
        public override string ToString()
        {
            return Value;
        }
    }
}
