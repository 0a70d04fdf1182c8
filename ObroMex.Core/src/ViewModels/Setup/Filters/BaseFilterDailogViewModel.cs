/*
 * Base view model for filter dialogs of a given FilterType. It holds the chosen keys, a comparison
 * condition and display text, and hands itself to a caller-supplied SaveAction when the save
 * command runs. Derived types supply PropertyType and may override OnSave and OnCancel.
 * HasCondition and HasTwoValues notify bindings on every set, while the other properties raise no
 * change events.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Commands;
using System.Linq.Expressions;
using System.Windows.Input;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models;

namespace ObroMex.Core.ViewModels.Setup.Filters
{
    public abstract class BaseFilterDailogViewModel : BaseViewModel<InitParams>
    {
        public BaseFilterDailogViewModel()
        {
            // Starts empty so callers can add keys without a null check, though the public setter
            // can still replace the list with null.
            SelectedKeys = new List<string>();

            FilterCondition = FilterCondition.Equal;
        }

        public abstract FilterType PropertyType { get; }

        public FilterCondition FilterCondition { get; set; }

        /// <summary>
        /// Set by whoever opens the dialog; when it is null, OnSave does nothing.
        /// </summary>
        public Action<BaseFilterDailogViewModel> SaveAction { get; set; }

        public List<string> SelectedKeys { get; set; }

        public string DisplayKey { get; set; }

        public string DisplayValue { get; set; }

        private bool _hasCondition;

        public bool HasCondition
        {
            get
            {
                return _hasCondition;
            }
            set
            {
                _hasCondition = value;
                RaisePropertyChanged(() => HasCondition);
            }
        }

        private bool _hasTwoValues;

        public bool HasTwoValues
        {
            get
            {
                return _hasTwoValues;
            }
            set
            {
                _hasTwoValues = value;
                RaisePropertyChanged(() => HasTwoValues);
            }
        }


        private MvxCommand _saveCommand;

        public ICommand SaveCommand
        {
            get
            {
                // Created on first read and reused after that, so every binding gets the same
                // command instance.
                _saveCommand = _saveCommand ?? new MvxCommand(OnSave);
                return _saveCommand;
            }
        }

        public virtual void OnSave()
        {
            SaveAction?.Invoke(this);
        }

        private MvxCommand _cancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                _cancelCommand = _cancelCommand ?? new MvxCommand(OnCancel);
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Does nothing by default; derived dialogs override it to react to cancel.
        /// </summary>
        public virtual void OnCancel()
        {
        }
    }
}
