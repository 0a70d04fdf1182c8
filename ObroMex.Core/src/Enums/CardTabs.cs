/*
 * Card tab identifiers Events, Chart, Details and Members, valued 0 to 3.
 */
namespace ObroMex.Core.Enums
{
    public enum CardTabs
    {
        Events,
        Chart,
        Details,
        Members
    }
}
