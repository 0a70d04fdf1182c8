/*
 * Shared app state in one place: the main and menu view models, the current chart setting and push
 * model, the shared menu items and icon colour, and sort and filter models by key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Filters;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Chart;

namespace ObroMex.Core.Interfaces
{
    public interface IAppRepository
    {
        MainViewModel MainVm { get; set; }

        MenuViewModel MenuVm { get; set; }

        IChartSettingViewModel<BaseSetupModel> CurrentChartSetting { get; set; }

        PushNotificationModel CurrentPushModel { get; set; }

        /// <summary>
        /// The property has a getter only, so callers can add or change entries but cannot replace
        /// the dictionary.
        /// </summary>
        Dictionary<string, SortFilterModel> SortFilterCollection { get; }

        ObservableCollection<MenuItemModel> SharedMenuItems { get; set;}

        string MenuIconColor { get; set; }

        void SetMenuItems(IndexerProvider<string, string> TextSource);
    }
}
