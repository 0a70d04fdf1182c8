/*
 * Navigation arguments for a card presenter: an entity id, the report key type and name, the beef
 * operation type, a set of navigation animal models and the navigation parameters.
 */
using System.Collections.Generic;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports.Enums;


namespace ObroMex.Core.Models.NavigationsArgs
{
    public class CardPresnterArgs
    {
        public int EntityId { get; set; }
        public ReportKeyType KeyType { get; set; }
        public string ReportName { get; set; }
        public BeefOperationType OperationType { get; set; }
        public IEnumerable<NavigationAnimalModel> Entitys { get; set; }
        public Navigation NavigationParams { get; set; }
    }
}
