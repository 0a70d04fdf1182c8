/*
 * Contract for the outcome of a web call: an error flag and message, an optional HTTP status, and
 * checks for returned data.
 */
using System.Net;
using ObroMex.Core.Models.Enums.Error;

namespace ObroMex.Core.Models.Infra
{
    public interface IWebResult
    {
        bool HasError { get; set; }
        bool HasData { get; }
        bool SucessWithData { get; }
        HttpStatusCode? StatusCode { get; set; }
        string ErrorMessage { get; set; }
    }
}
