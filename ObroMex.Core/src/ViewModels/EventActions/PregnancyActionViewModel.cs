/*
 * Records a pregnancy check result, which is positive, negative or uncertain, and can link it to
 * the insemination chosen as the effective one. Initialize asks the base class for
 * PregnancyCheckEventMetadataModel. SetMetaData receives that metadata, picks a default result and
 * builds the insemination list with a placeholder first. The three result flags and the selection
 * each re-run ValidSaveButton. Save turns the current choices into an event model and passes it to
 * the base SendEventAction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Events.Lactation;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class PregnancyActionViewModel : ActionBaseViewModel
    {
        #region Fields

        private ICommand _clearSelectionCommand;
        private List<SelectItemModel<BreedingEventModel>> _itemsSource;

        /// <summary>
        /// The metadata. It is null until SetMetaData receives a model of the expected type.
        /// </summary>
        private PregnancyCheckEventMetadataModel _metaDate;

        private bool _negativePregnancy;

        private bool _positivePregnancy;

        private SelectItemModel<BreedingEventModel> _selectedItem;

        private bool _uncertainPregnancy;

        #endregion

        public PregnancyActionViewModel()
        {
            // Starts with an empty list so that the count check in SetMetaData works when the
            // metadata has no inseminations.
            ItemsSource = new List<SelectItemModel<BreedingEventModel>>();
        }

        #region Pregnancy Results Properties

        public bool NegativePregnancy
        {
            get => _negativePregnancy;
            set
            {
                SetProperty(ref _negativePregnancy, value);
                ValidSaveButton();
            }
        }

        public bool PositivePregnancy
        {
            get => _positivePregnancy;

            set
            {
                SetProperty(ref _positivePregnancy, value);
                ValidSaveButton();
            }
        }

        public bool UncertainPregnancy
        {
            get => _uncertainPregnancy;
            set
            {
                SetProperty(ref _uncertainPregnancy, value);
                ValidSaveButton();
            }
        }

        #endregion

        #region Effective insemination

        public List<SelectItemModel<BreedingEventModel>> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        public SelectItemModel<BreedingEventModel> SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                ValidSaveButton();
            }
        }

        #endregion

        #region Meta data

        public PregnancyCheckEventMetadataModel MetaData
        {
            get => _metaDate;
            set => SetProperty(ref _metaDate, value);
        }
        #endregion

        /// <summary>
        /// Clearing selects the first item. After SetMetaData that item is the placeholder with no
        /// Model, so it counts as no insemination.
        /// </summary>
        public ICommand ClearSelectionCommand => _clearSelectionCommand = _clearSelectionCommand ?? new MvxCommand(()=>
        {
            SelectedItem = ItemsSource.FirstOrDefault();
            ValidSaveButton();
        });

        #region Actions

        protected override async Task OnSaveCommand()
        {
            var model = GetPregnancyCheckEventModel();
            await SendEventAction(model);
        }

        private BaseEventModel GetPregnancyCheckEventModel()
        {
            // Holds the selected insemination's EventId. It stays null for the placeholder or when
            // nothing is selected.
            int? effectiveInsemination = null;

            if (SelectedItem?.Model != null)
            {
                effectiveInsemination = SelectedItem.Model.EventId;
            }

            // The flags are checked in the order positive, negative, uncertain, and the first true
            // one decides the event type. For example, if both positive and negative are set, a
            // positive event is sent.
            if (PositivePregnancy)
            {
                return new PositivePregnancyCheckEventModel()
                {
                    Type = EventType.PositivePregnancyCheck,
                    EffectiveInsemination = effectiveInsemination
                };
            }

            if (NegativePregnancy)
            {
                return new NegativePregnancyCheckEventModel()
                {
                    Type = EventType.NegativePregnancyCheck,
                    EffectiveInsemination = effectiveInsemination
                };
            }

            if (UncertainPregnancy)
            {
                return new UncertainPregnancyCheckEventModel()
                {
                    Type = EventType.UncertainPregnancyCheck,
                    EffectiveInsemination = effectiveInsemination
                };
            }

            // This is reached only when no result flag is set. ValidSaveButton keeps save disabled
            // in that state.
            return new BaseEventModel();
        }
        #endregion

        #region Meta data handlers

        public override async Task Initialize()
        {
            await base.Initialize();
            await GetMedatData<PregnancyCheckEventMetadataModel>();
        }

        protected override void SetMetaData<T>(T res)
        {
            MetaData = res as PregnancyCheckEventMetadataModel;
            // If the metadata is missing or of another type, the list and the defaults stay
            // unchanged.
            if (MetaData == null)
            {
                return;
            }

            SetDefaultPregnancy();

            if (MetaData?.Inseminations != null)
            {
                // Captions are "<BreedingNumber> - <date>", with the date formatted as
                // day/month/two-digit year without leading zeros.
                var items = MetaData.Inseminations
                    .Select(s => new SelectItemModel<BreedingEventModel>()
                    {
                        Model = s,
                        Caption = $"{s.BreedingNumber} - {s.StartDateTime.Date:d/M/yy}"
                    }).ToList();
                // The placeholder at index 0 has no Model. Choosing it leaves no insemination,
                // which blocks saving a positive result.
                items.Insert(0, new SelectItemModel<BreedingEventModel>() { Caption = "Select Inseminations" });
                ItemsSource = items;
            }

            // Preselects the first real insemination, at index 1, whenever at least one exists.
            if (ItemsSource.Count > 1)
            {
                SelectedItem = ItemsSource[1];
            }
            ValidSaveButton();
        }

        private void SetDefaultPregnancy()
        {
            if (MetaData == null)
            {
                return;
            }

            // Negative is preselected only when it is the sole allowed result. Otherwise no result
            // is set by default.
            if (MetaData.AllowedNegative && !MetaData.AllowedPositive && !MetaData.AllowedUncertain)
            {
                NegativePregnancy = true;
            }
        }

        protected override void ValidSaveButton()
        {
            // Any one result flag enables save. A positive result also needs a real insemination,
            // so positive with the placeholder is disabled while negative with the placeholder is
            // enabled.
            IsSaveButtonEnabled = UncertainPregnancy || NegativePregnancy || PositivePregnancy;

            if (PositivePregnancy)
            {
                if (SelectedItem?.Model == null)
                {
                    IsSaveButtonEnabled = false;
                }
            }
        }

        public override void OnDestroy()
        {
            // Drops the references to the list, the selection and the metadata after the base
            // cleanup.
            base.OnDestroy();
            _itemsSource = null;
            _selectedItem = null;
            _metaDate = null;
        }

        #endregion
    }
}
