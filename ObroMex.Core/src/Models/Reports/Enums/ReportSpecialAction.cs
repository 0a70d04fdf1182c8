/*
 * Special actions a report may offer; None is the zero value and the declared DefaultValue.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Reports.Enums
{
    [DefaultValue(ReportSpecialAction.None)]
    public enum ReportSpecialAction
    {
        None,
        AnimalsToInspectSetup,
        ForInsemFilter,
        TagMaintenanceCallsIgnoreAction,
        AddNewAnimal,
        AddNewGroup

    }
}
