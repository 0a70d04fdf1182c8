/*
 * Chart setup for the expected-calving widget. It has two JSON flags, bred and pregnant, and
 * setting either one builds a fresh matching series setup. Each setup is visible, shown in the
 * legend, removable, and selected according to the new flag value. Outside code can read these
 * setups but cannot set them.
 */
using ObroMex.Core.Models.Chart.Setup;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Chart.ExpectedCalving
{
    public class ExpectedCalvingSetup : BaseSetupModel
    {
        /// <summary>
        /// Always written to JSON as widgetName with this fixed value, since the field is readonly.
        /// </summary>
        [JsonProperty(PropertyName = "widgetName")] public readonly string WidgetName = "ExpectedCalving";

        private bool _bred;

        [JsonProperty(PropertyName = "bred")]
        public bool Bred
        {
            get { return _bred; }
            set
            {
                _bred = value;
                BredSetup = new SetupInfoModel
                {
                    IsVisible = true,
                    IsInLegend = true,
                    IsRemovable = true,
                    IsSelected = Bred
                };
            }
        }
        
        private bool _preg;

        [JsonProperty(PropertyName = "pregnant")]
        public bool Pregnant
        {
            get { return _preg; }
            set
            {
                _preg = value;
                PregnantSetup = new SetupInfoModel
                {
                    IsVisible = true,
                    IsInLegend = true,
                    IsRemovable = true,
                    IsSelected = Pregnant
                };
            }
        }

        /// <summary>
        /// Stays null until Bred is assigned, because only the Bred setter creates it.
        /// </summary>
        public SetupInfoModel BredSetup { get; private set; }

        public SetupInfoModel PregnantSetup { get; private set; }
    }
}
