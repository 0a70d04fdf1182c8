/*
 * Async HTTP calls that each return a WebResult<T>: GET with optional query arguments, POST, a
 * separate IMS POST, PUT and DELETE. Each takes a URL and an optional path.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.Interfaces
{
    public interface IHttpService
    {
        Task<WebResult<T>> GetAsync<T>(string url, Dictionary<string, string> args = null, string path = null);

        /// <summary>
        /// TSend is the type of the object sent, and T is the type read back into the WebResult.
        /// </summary>
        Task<WebResult<T>> PostAsync<TSend, T>(string url, TSend objectToSend, string path = null);

        Task<WebResult<T>> PostIMSAsync<TSend, T>(string url, TSend objectToSend, string path = null);

        Task<WebResult<T>> PutAsync<TSend, T>(string url, TSend objectToSend, string path = null);

        Task<WebResult<T>> DeleteAsync<T>(string url, string path = null);
    }
}
