/*
 * Holds the admin name and password for a data sharing sign-in.
 */
namespace ObroMex.Core.Models.DataSharing
{
    public class DataSharingSignInRequest
    {
        public string AdminName { get; set; }

        public string Password { get; set; }
    }
}
