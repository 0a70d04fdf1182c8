/*
 * Authorization result: granted flag, EULA-required flag and a list of ErrorModel failures.
 */
using System.Collections.Generic;
using ObroMex.Core.Models.Errors;

namespace ObroMex.Core.Models.System.Login
{
    public class AuthorizedModel
    {
        public bool Authorized { get; set; }
        public bool IsEulaRequired { get; set; }
        public List<ErrorModel> Failures { get; set; }
    }
}
