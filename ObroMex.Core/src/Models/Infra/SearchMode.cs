/*
 * Two search modes; Contains is declared first, so it is the default zero value.
 */
namespace ObroMex.Core.Models.Infra
{
    public enum SearchMode
    {
        Contains,
        StartWith
    }
}
