/*
 * Holds a screen toolbar's bindable state (title, side-menu flag, save-preferences flag) together
 * with three async commands built from delegates passed to the constructor. Each property raises
 * change notification through SetProperty. Each command is created on first read and then cached,
 * so the delegate it wraps is fixed from that first binding on. The two-argument constructor
 * leaves the save delegate unset, and the save command then falls back to a task that completes at
 * once.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.Wrappers
{
    public class ActionEventToolbarWrapper : MvxNotifyPropertyChanged
    {
        private readonly Func<Task> OnCancel;
        private readonly Func<Task> OnApplyWithoutSavingCommand;
        private readonly Func<Task> SavePreferencesCommand;

        public ActionEventToolbarWrapper(Func<Task> cancelCommand, Func<Task> applyWithoutSavingCommand)
        {
            OnCancel = cancelCommand;
            OnApplyWithoutSavingCommand = applyWithoutSavingCommand;
        }

        /// <summary>
        /// Chains to the two-argument constructor so the cancel and apply delegates are stored
        /// before the save delegate is added.
        /// </summary>
        public ActionEventToolbarWrapper(Func<Task> cancelCommand, Func<Task> applyWithoutSavingCommand, Func<Task> savePreferencesAsyncCommand) : this(cancelCommand, applyWithoutSavingCommand)
        {
            SavePreferencesCommand = savePreferencesAsyncCommand;
        }

        private bool _hasMenu;
        /// <summary>
        /// האם יש כפתור תפריט צד
        /// </summary>
        public bool HasMenu
        {
            get => _hasMenu;
            set => SetProperty(ref _hasMenu, value);
        }

        private bool _hasSavePreferencesButton;
        /// <summary>
        /// האם יש כפתור שמירת העדפות
        /// </summary>
        public bool HasSavePreferencesButton
        {
            get => _hasSavePreferencesButton;
            set => SetProperty(ref _hasSavePreferencesButton, value);
        }

        private string _title;
        /// <summary>
        /// כותרת המסך
        /// </summary>
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Built lazily from OnCancel on first read; later reads return the same command instance.
        /// </summary>
        private ICommand _cancelCommand;
        /// <summary>
        /// פקודת הביטול
        /// </summary>
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new MvxAsyncCommand(OnCancel));

        /// <summary>
        /// Same lazy caching as the cancel command, wrapping the apply-without-saving delegate.
        /// </summary>
        private ICommand _applyWithoutSavingCommand;
        /// <summary>
        /// פקודת ביצוע לא שמירה
        /// </summary>
        public ICommand ApplyWithoutSavingCommand => _applyWithoutSavingCommand ?? (_applyWithoutSavingCommand = new MvxAsyncCommand(OnApplyWithoutSavingCommand));

        /// <summary>
        /// When no save delegate was supplied, the command wraps Task.CompletedTask, so executing
        /// it does nothing and finishes immediately.
        /// </summary>
        private ICommand _savePreferencesAsyncCommand;
        /// <summary>
        /// פקודת שמירת שמירת הגדרות
        /// </summary>
        public ICommand SavePreferencesAsyncCommand => _savePreferencesAsyncCommand ?? (_savePreferencesAsyncCommand = new MvxAsyncCommand(SavePreferencesCommand ?? (() => Task.CompletedTask)));
    }
}
