/*
 * Builds the culling-reason picker from every value of the CulledReason enum, each captioned by
 * looking up its name in TextSource, with a placeholder row put first and selected. Saving sends a
 * culling event whose reason Value is the chosen member's name.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Events.NonLactation;
using ObroMex.Core.Models.Infra;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class CullingActionViewModel : ActionBaseViewModel
    {
        private List<SelectItemModel<CulledReason?>> _culledReasonItemsSource;
        private SelectItemModel<CulledReason?> _culledReasonSelectedItem;

        public List<SelectItemModel<CulledReason?>> CulledReasonItemsSource
        {
            get => _culledReasonItemsSource;
            set => SetProperty(ref _culledReasonItemsSource, value);
        }

        public SelectItemModel<CulledReason?> CulledReasonSelectedItem
        {
            get => _culledReasonSelectedItem;
            set => SetProperty(ref _culledReasonSelectedItem, value);
        }

        protected override async Task OnSaveCommand()
        {
            var eventModel = new CullingEventModel
            {
                Type = Models.Enums.EventType.Culling
            };
            // The placeholder row has a null Model, so with it selected the reason is sent as an
            // empty string; a real pick sends the enum member name from ToString.
            var val = CulledReasonSelectedItem.Model?.ToString() ?? string.Empty;
            eventModel.CullingReason = new SelectableItemModel
            {
                Value = val
            };
            await SendEventAction(eventModel);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await GetMedatData<Models.Events.MetaData.CullingEventMetaDataModel>();
        }

        protected override void SetMetaData<T>(T res)
        {
            // Cast to the nullable enum so the element type matches
            // SelectItemModel<CulledReason?>, whose placeholder entry leaves Model null.
            var items = Enum.GetValues(typeof(CulledReason)).Cast<CulledReason?>().ToList();
            CulledReasonItemsSource = SearchHelper.GetSelectItemsSource(items, s => TextSource[s.ToString()]);
            // insert empty option
            CulledReasonItemsSource.Insert(0, new SelectItemModel<CulledReason?>
            {
                Caption = TextSource["EventActionView_SelectCulledReason"]
            });
            // SetMetaData ignores res and rebuilds the list from the enum alone.
            CulledReasonSelectedItem = CulledReasonItemsSource.FirstOrDefault();
        }
    }
}
