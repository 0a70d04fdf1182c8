/*
 * Pairs a request type string with a favorite flag, using the lowercase property names as written.
 */
namespace ObroMex.Core.Models.Reports
{
    public class ReportsIsFavoriteModel
    {
        public string requestType { get; set; }

        public bool isFavorite { get; set; }
    }
}
