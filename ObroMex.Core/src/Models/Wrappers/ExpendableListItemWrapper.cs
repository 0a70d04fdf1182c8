/*
 * Bindable list entry holding an item and its display texts, with an expanded flag and two
 * commands. ItemClick awaits the click function supplied at construction with whatever Item holds
 * at click time, and ExpandCommand flips IsExpended.
 */
using ObroMex.Core.Interfaces;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.Models.Wrappers
{
  public class ExpendableListItemWrapper<T> : MvxNotifyPropertyChanged, IExpandableItem
  {
    #region Private Props
        /// <summary>
        /// Each field backs a property whose setter uses SetProperty, which raises a change
        /// notification only when the new value differs.
        /// </summary>
        T _item;
        string _externalTitle;
        string _leftIcon;
        bool _isExpended;
        bool _canExpand;
        string _shortText;
        string _longText;
        string _buttonIcon;
        string _name;
        ICommand _itemClick;
        ICommand _itemExpandCommand;
    #endregion

    #region Constructor and Destructor
    /// <summary>
    /// The click function is fixed for the wrapper's life; all display properties are filled
    /// afterwards through their setters.
    /// </summary>
    public ExpendableListItemWrapper(Func<T, Task> clickCommand)
    {
      ClickFunc = clickCommand;
    }
    #endregion

    #region Produce/Consume Methods

        public Func<T, Task> ClickFunc { get; }
    public T Item
        {
            get => _item;
            set => SetProperty(ref _item, value);
        }
        public string ExternalTitle
        {
            get => _externalTitle;
            set => SetProperty(ref _externalTitle, value);
        }
        public string LeftIcon
        {
            get => _leftIcon;
            set => SetProperty(ref _leftIcon, value);
        }
        public bool IsExpended
        {
            get => _isExpended;
            set => SetProperty(ref _isExpended, value);
        }
        public bool CanExpand
        {
            get => _canExpand;
            set => SetProperty(ref _canExpand, value);
        }
        public string ShortText
        {
            get => _shortText;
            set => SetProperty(ref _shortText, value);
        }
        public string LongText
        {
            get => _longText;
            set => SetProperty(ref _longText, value);
        }
        public string ButtonIcon
        {
            get => _buttonIcon;
            set => SetProperty(ref _buttonIcon, value);
        }
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ICommand ItemClick
    {
      get
      {
        // Created once and cached; runs OnItemClick as an async command.
        return _itemClick ?? (_itemClick = new MvxAsyncCommand(OnItemClick));
      }
    }

    public ICommand ExpandCommand
    {
      get
      {
        // Toggles without reading CanExpand; each execution inverts IsExpended and raises its
        // change notification.
        return _itemExpandCommand ?? (_itemExpandCommand = new MvxCommand(() => { IsExpended = !IsExpended; }));
      }
    }

    private async Task OnItemClick()
    {
      // With no click function the command completes without doing anything.
      if (ClickFunc != null)
      {
        await ClickFunc(Item);
      }
    }
        #endregion
  }
}
