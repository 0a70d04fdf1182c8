/*
 * Accepts a weight as text, converts it to kilograms and pounds, and sends a Weight event. Each
 * assignment is checked against a decimal pattern built by RegexHelper; rejected text is not
 * stored. Saving is enabled whenever the stored text is non-empty.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events.Lactation;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class WeightingActionViewModel : ActionBaseViewModel
    {
        private readonly string _pattern = RegexHelper.GetDecimalRegexExpression(4, 1);
        #region Props

        private string _weight;
        public string Weight
        {
            get => _weight;
            set
            {
                // Empty or null input is always accepted, so the field can be cleared.
                // Non-matching input keeps the old value and raises a property change so the view
                // shows the stored value again.
                if (string.IsNullOrEmpty(value) || Regex.IsMatch(value, _pattern))
                    SetProperty(ref _weight, value);
                else
                    RaisePropertyChanged("Weight");
                ValidSaveButton();
            }
        }

        #endregion

        private System.Windows.Input.ICommand _clearSelectionCommand;
        public System.Windows.Input.ICommand ClearSelectionCommand
        {
            get
            {
                _clearSelectionCommand = _clearSelectionCommand ?? new MvvmCross.Commands.MvxCommand(() =>
                {
                    // Goes through the setter, so the save button is disabled as well.
                    Weight = null;
                });
                return _clearSelectionCommand;
            }
        }

        public WeightingActionViewModel()
        {
            // Saving starts disabled until a weight has been entered.
            IsSaveButtonEnabled = false;
            IsFinishingEntity = true;
        }

        protected override async Task OnSaveCommand()
        {
            ValidSaveButton();
            // If parsing fails the value stays 0; parsing uses the current culture.
            double.TryParse(Weight, out var value);
            var weightByRegion = EventsHelper.WeightByRegion(value);
            // EventsHelper.WeightByRegion returns a pair whose first item is used as kilograms and
            // second as pounds.
            var (kg, lbs) = (weightByRegion.Item1, weightByRegion.Item2);

            var model = new WeightingEventModel()
            {
                Type = Models.Enums.EventType.Weight,
                WeightValueKG = kg,
                WeightValueLBS = lbs
            };
            await SendEventAction(model);
        }

        public void Validate()
        {
            ValidSaveButton();
        }

        protected override void ValidSaveButton()
        {
            IsSaveButtonEnabled = !string.IsNullOrEmpty(_weight);
        }
    }
}
