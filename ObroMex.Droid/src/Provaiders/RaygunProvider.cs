/*
 * Sets the user name attached to reports from the shared Raygun client.
 */
using ObroMex.Core.IProviders;
using Android.App;
using Mindscape.Raygun4Net;

namespace ObroMex.Droid.Provaiders
{
    public class RaygunProvider : IRaygunProvider
    {
        public void SetIdentifier(string userName)
        {
            RaygunClient.Current.User = userName;
        }
    }
}
