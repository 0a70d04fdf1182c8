/*
 * Passes a user name on as the identifier for Raygun error reports.
 */
namespace ObroMex.Core.IProviders
{
    public interface IRaygunProvider
    {
        void SetIdentifier(string userName);
    }
}
