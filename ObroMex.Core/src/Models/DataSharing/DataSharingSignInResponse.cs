/*
 * Holds only the correlation id of a data sharing sign-in.
 */
namespace ObroMex.Core.Models.DataSharing
{
    public class DataSharingSignInResponse
    {
        public string CorrelationId { get; set; }
    }
}
