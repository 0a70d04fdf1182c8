/*
 * Contract for a card view model that shows one entity. It holds the entity's id, type, plan and
 * layout orientation, along with a toolbar wrapper, and it exposes async steps that create the
 * card, load the entity info and initialise the current tab.
 */
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.Models.Wrappers;

namespace ObroMex.Core.ViewModels.Cards
{
    public interface IBaseEntityCardViewModel
    {
        CoreOrientation Orientation { get; set; }
        bool IsFinishingEntity { get; set; }
        int EntityId { get; set; }
        string EntityName { get; }
        bool IsInMemberTabs { get; }
        string Title { get; set; }
        ApplicationPlan EntityApplicationPlan { get; set; }

        EntityTypes EntityType { get; set; }
        bool FromPresenter { get; set; }
        CardToolbarWrapper ToolbarViewModel { get; set; }

        Task CreateEntityCard(int entityId, Navigation navigationParams);
        Task GetEntityInfo();
        Task InitCurrentTab();
    }
}
