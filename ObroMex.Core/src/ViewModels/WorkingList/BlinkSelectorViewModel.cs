/*
 * Two-state selector between fast and slow blinking, kept as a pair of mutually exclusive flags
 * from which BlinkType is derived. Whether it is set through BlinkType, SelectCommand or either
 * flag, turning one flag on turns the other off and raises BlinkTypeChanged once. The instance
 * starts in slow mode.
 */
using System;
using System.Windows.Input;
using ObroMex.Core.Enums;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels.WorkingList
{
    public class BlinkSelectorViewModel : MvxNotifyPropertyChanged
    {
        private ICommand _selectCommand;

        /// <summary>
        /// Reads Fast only when IsBlinkFast is set, otherwise Slow; setting a value other than Fast
        /// or Slow changes nothing.
        /// </summary>
        public BlinkType BlinkType
        {
            get
            {
                return IsBlinkFast ? 
                    BlinkType.Fast : 
                    BlinkType.Slow;
            }
            set
            {
                switch (value)
                {
                    case BlinkType.Fast:
                        IsBlinkFast = true;
                        break;
                    case BlinkType.Slow:
                        IsBlinkSlow = true;
                        break;
                }
            }
        }
        #region [PROPS]

        private bool _isBlinkFast = false;
        public bool IsBlinkFast
        {
            get => _isBlinkFast;
            set
            {
                // Turning fast on stores fast, then clears slow; that setter raises
                // BlinkTypeChanged, so one change event fires per switch, with BlinkType already Fast.
                this.SetProperty(ref _isBlinkFast, value);
                if (value) IsBlinkSlow = false;
            }
        }

        private bool _isBlinkSlow = false;
        public bool IsBlinkSlow
        {
            get => _isBlinkSlow;
            set
            {
                // Fast is cleared first, and IsBlinkFast(false) does not touch slow, so only this
                // setter's event fires. The event is raised on every assignment, including false
                // or unchanged values.
                if (value) IsBlinkFast = false;
                this.SetProperty(ref _isBlinkSlow, value);
                BlinkTypeChanged?.Invoke(this, null);
            }
        }

        #endregion

        #region [COMMANDS]
        public ICommand SelectCommand
        {
            get
            {
                // The command parameter is true for fast and false for slow.
                _selectCommand = _selectCommand ?? new MvxCommand<bool>((blinkFastSelected) =>
                {
                    if (blinkFastSelected)
                    {
                        IsBlinkFast = true;
                    }
                    else
                    {
                        IsBlinkSlow = true;
                    }
                });
                return _selectCommand;
            }
        }
        #endregion

        public event EventHandler BlinkTypeChanged;

        public BlinkSelectorViewModel()
        {
            // Raises BlinkTypeChanged during construction, before any handler can be attached.
            IsBlinkSlow = true;
        }
    }
}
