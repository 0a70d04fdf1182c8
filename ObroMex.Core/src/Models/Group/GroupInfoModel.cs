/*
 * Group info with no fields beyond the shared animal info base.
 */
using ObroMex.Core.Models.Base;

namespace ObroMex.Core.Models.Group
{
    public class GroupInfoModel : BaseInfoModel
    {
    }
}
