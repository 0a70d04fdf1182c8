/*
 * Flags, one per animal field or group action, that LoginModel carries as ThirdPartyParameters.
 * With no JsonProperty attributes, each flag binds to a JSON key matching its property name, and a
 * key the payload omits leaves that flag false.
 */
namespace ObroMex.Core.Models.System.Login
{
    public class LinkParametersModel
    {
        public bool AddCow                  { get; set; }
        public bool AddGroup                { get; set; }
        public bool EditGroupName           { get; set; }
        public bool EditGroupNumber         { get; set; }
        public bool AnimalId                { get; set; }
        public bool RenrevelTag                  { get; set; }
        public bool RfIdTag                 { get; set; }
        public bool OrnNumber               { get; set; }
        public bool BirthDate               { get; set; }
        public bool Group                   { get; set; }
        public bool SireChoice1             { get; set; }
        public bool SireChoice2             { get; set; }
        public bool SireChoice3             { get; set; }
        public bool LactationNumber         { get; set; }
        public bool LastCalvingDate         { get; set; }
    }
}
