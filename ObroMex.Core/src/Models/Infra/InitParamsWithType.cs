/*
 * Extends InitParams with one strongly typed value of type T.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Infra
{
    public class InitParamsWithType<T> : InitParams
    {
        public T Paramater { get; set; }
    }
}
