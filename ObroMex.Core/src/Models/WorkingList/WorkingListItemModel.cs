/*
 * Bindable entry of a working list that targets either a report or a single animal. The API
 * constructor picks the target: a present ReportId means Report, otherwise Animal. Missing ids
 * become 0, and it builds a beeps view model from the beep count. Name is derived from BasedOn, so
 * the setters that affect it also raise Name. Copy produces a property-by-property copy through
 * reflection.
 */
using System.Reflection;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.WorkingList.ApiModels;
using ObroMex.Core.ViewModels.WorkingList;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.WorkingList
{
    public class WorkingListItemModel : MvxNotifyPropertyChanged
    {
        private int _id;
        private int _reportId;
        private string _reportName;
        private bool _specialFilters;
        private int _animalId;
        private string _animalName;
        private int _numberOfBeeps;
        private WorkingListItemBasedOn _basedOn;
        private WorkingListBeepsViewModel _workingListBeepsViewModel;

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public int ReportId
        {
            get => _reportId;
            set => SetProperty(ref _reportId, value);
        }

        public string ReportName
        {
            get => _reportName;
            set
            {
                SetProperty(ref _reportName, value);
                RaisePropertyChanged(() => Name);
            }
        }

        public bool SpecialFilters
        {
            get => _specialFilters;
            set => SetProperty(ref _specialFilters, value);
        }

        public int AnimalId
        {
            get => _animalId;
            set => SetProperty(ref _animalId, value);
        }

        public string AnimalName
        {
            get => _animalName;
            set
            {
                SetProperty(ref _animalName, value);
                RaisePropertyChanged(() => Name);
            }
        }

        public int NumberOfBeeps
        {
            get => _numberOfBeeps;
            set => SetProperty(ref _numberOfBeeps, value);
        }

        public WorkingListItemBasedOn BasedOn
        {
            get => _basedOn;
            set
            {
                SetProperty(ref _basedOn, value);
                RaisePropertyChanged(() => Name);
            }
        }

        public WorkingListBeepsViewModel WorkingListBeepsViewModel
        {
            get => _workingListBeepsViewModel;
            set => SetProperty(ref _workingListBeepsViewModel, value);
        }

        /// <summary>
        /// For example, with BasedOn Animal and AnimalName "A1", Name is "A1". The constructor sets
        /// neither name, so Name stays null until one is assigned.
        /// </summary>
        public string Name => BasedOn == WorkingListItemBasedOn.Animal ? AnimalName : ReportName;

        public WorkingListItemModel()
        {
        }

        public WorkingListItemModel(WorkingListSettingApiModel apiModel)
        {
            // For example, ReportId 5 gives Report with ReportId 5, while a null ReportId gives
            // Animal with ReportId 0.
            BasedOn = apiModel.ReportId.HasValue ? WorkingListItemBasedOn.Report : WorkingListItemBasedOn.Animal;
            Id = apiModel.Id;
            ReportId = apiModel.ReportId ?? 0;
            SpecialFilters = apiModel.SpecialFilters ?? false;
            AnimalId = apiModel.AnimalId ?? 0;
            NumberOfBeeps = apiModel.NumberOfBeeps;
            // Must run after NumberOfBeeps is assigned, because it reads the value that was just
            // set.
            WorkingListBeepsViewModel = new WorkingListBeepsViewModel(NumberOfBeeps);
        }

        /// <summary>
        /// Copies every public readable and writable property through its setter, so the copy
        /// raises its own notifications. Get-only Name is skipped. Reference-type values such as
        /// WorkingListBeepsViewModel are assigned rather than cloned, so the copy and the original
        /// share them.
        /// </summary>
        public WorkingListItemModel Copy()
        {
            var result = new WorkingListItemModel();
            var properties = GetType().GetProperties();
            foreach (var prop in properties)
            {
                if(prop.CanRead && prop.CanWrite)
                {
                    prop.SetValue(result, prop.GetValue(this));
                }
            }

            return result;
        }
        
    }
}
