/*
 * User roles on a farm; Null is the zero value and the declared default, and the other roles are
 * numbered implicitly in declaration order.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.System.Login
{
    [DefaultValue(FarmRole.Null)]
    public enum FarmRole
    {
        Null,
        ExternalUser,
        Farmer,
        FarmManager,
        Thirdparty,
        Trial,
        Admin,
        SystemUser,
        SupportUser,
        SuperUser,
        AreaManager,
        Ultrasound,
        SelectedZvs
    }
}
