/*
 * Holds one page of search entities with its offset, limit and total count.
 */
using ObroMex.Core.Models.Search;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ObroMex.Core.Models.Responses
{
    public class SearchResult
    {
        public int Offset { get; set; }

        public int Limit { get; set; }

        public int Total { get; set; }

        public List<SearchEntity> Result { get; set; }
    }
}
