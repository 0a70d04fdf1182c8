/*
 * Finishing group edit data with no fields beyond the shared edit model.
 */
namespace ObroMex.Core.Models.Group.Finishing
{
    public class GroupEditFinishModel : BaseGroupEditModel
    {
    }
}
