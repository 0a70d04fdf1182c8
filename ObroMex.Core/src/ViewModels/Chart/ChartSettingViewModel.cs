/*
 * Base class for chart setup screens. It keeps a setup model of type T, a JSON snapshot of it for
 * change detection and reset, and a legend list for binding. Copy must finish before DidDataChange
 * or ResetToOriginal are meaningful, because the snapshot is null until then.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Resources;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels.Chart
{
    public abstract class ChartSettingViewModel<T> : MvxNotifyPropertyChanged,
        IChartSettingViewModel<T> where T : BaseSetupModel
    {
        public abstract string GetSelectedSeriesString();
        public abstract List<SetupInfoWrapper> GetSeriesInfoWrapper();
        public abstract void BuildLegend();
        public abstract GraphType ChartGraphType { get; }
       
        public bool HasSetup => ProtectedSetupModel != null;
        public T ProtectedSetupModel { get; private set; }

        private T _originalSetup;
        
        private List<ChartLegendItem> _legendItems;

        public List<ChartLegendItem> LegendItems
        {
            get => _legendItems;
            set => SetProperty(ref _legendItems, value);
        }

        public ChartSettingViewModel()
        {
            LegendItems = new List<ChartLegendItem>();
        }

        public void SetSetupModel(BaseSetupModel setupModel)
        {
            // A model of another type yields null here, which turns HasSetup false.
            ProtectedSetupModel = setupModel as T;
        }

        public async Task Copy()
        {
            // The JSON clone is a separate object, so later edits to ProtectedSetupModel leave the
            // snapshot unchanged.
            _originalSetup =  await JsonHelper.CloneObjectAsync<T>(ProtectedSetupModel);
        }
        public bool DidDataChange()
        {
            // Compares by JSON content rather than by reference; true means the model differs from
            // the last Copy.
            return !JsonHelper.JsonCompare(ProtectedSetupModel, _originalSetup);
        }

        public bool SetData(string json)
        {
            // Replaces the current model outright; the result reports whether deserialization
            // produced a model.
            ProtectedSetupModel = JsonHelper.DeSerializerResponse<T>(json);
            return ProtectedSetupModel != null;
        }

        public void ResetToOriginal()
        {
            // Assigns the snapshot instance itself, so the model and snapshot are one object until
            // Copy runs again, and edits in between change both.
            ProtectedSetupModel = _originalSetup;
        }

        protected void GetSetupInfoWrapper(List<SetupInfoWrapper> wrappers, SetupInfoModel setupInfo, string title,
            string iconName, string tintColor)
        {
            // Null sections are skipped, so the wrapper list can end up shorter than the number of
            // calls.
            if (setupInfo != null)
            {
                var wrapper = new SetupInfoWrapper(setupInfo)
                {
                    Title = title,
                    IcomName = iconName,
                    TintColor = tintColor
                };
                wrappers.Add(wrapper);
            }
        }

        protected string GetStringBySetup(SetupInfoModel setupInfo, string name)
        {
            // A section that is missing or not selected contributes an empty string.
            if (setupInfo != null && setupInfo.IsSelected)
            {
                return name;
            }

            return string.Empty;
        }

        protected string GetTextSource(string key)
        {
            return TextSourceValueConverter.Instance.GetTranslation(key);
        }
    }
}
