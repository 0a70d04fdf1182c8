/*
 * Account details for the signed-in user, carried in LoginModel.User: credentials, names, contact
 * data, messaging language, and a farm role read through StringEnumNotExistConverter.
 */
using ObroMex.Core.Converters;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.System.Login
{
    public class UserModel
    {
        /// <summary>
        /// Held as a plain string and, with no JsonIgnore, serialized like any other property.
        /// </summary>
        public string               Password          { get; set; }
        public string               UserId            { get; set; }
        public string               FirstName         { get; set; }
        public string               LastName          { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public FarmRole             FarmRole          { get; set; }
        public string               Phone             { get; set; }
        public string               Email             { get; set; }
        public string               Username          { get; set; }
        public string               MessagingLanguage { get; set; }
    }
}
