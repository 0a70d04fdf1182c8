/*
 * Holds one sire selection row: an autocomplete search model whose selected item is the row's
 * Bull, plus a two-entry menu and its commands. Every command and the selection handler only call
 * delegates supplied by the owner, passing this wrapper, so all list handling stays with the
 * owner. Construction creates the search model, subscribes to its selection changes, then gives it
 * to initAutoComplete with the initial sire before the menu is built.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ObroMex.Core.Converters;
using ObroMex.Core.Infra;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Services;

namespace ObroMex.Core.Models.Wrappers
{
  public class AddBullWrapper : MvxNotifyPropertyChanged
  {
    /// <summary>
    /// Callbacks from the constructor; any may be null, and then the matching command or handler
    /// does nothing.
    /// </summary>
    private readonly Action<AddBullWrapper> _openCloseMenu;
    private readonly Action<AddBullWrapper> _manageSire;
    private readonly Action<AddBullWrapper> _removeBull;
    private readonly Action<AddBullWrapper> _addSire;
    private readonly Action<AddBullWrapper, SireModel> _checkBullAssignOtherGroup;
        
    public AddBullWrapper(SireModel sire, IndexerProvider<string, string> textSource, Action<AddBullWrapper> openCloseMenu, Action<AddBullWrapper> removeBull, Action<AddBullWrapper> addSire, Action<AddBullWrapper> manageSire, Action<AutoCompleteSearchModel<SireModel>, SireModel> initAutoComplete, Action<AddBullWrapper, SireModel> checkBullAssignOtherGroup)
    {
      TextSource = textSource;
      _openCloseMenu = openCloseMenu;
      _removeBull = removeBull;
      _addSire = addSire;
      _manageSire = manageSire;
      _checkBullAssignOtherGroup = checkBullAssignOtherGroup;

      SireInfoSearch = new AutoCompleteSearchModel<SireModel>(true);
      // Removing before adding keeps the handler attached exactly once.
      SireInfoSearch.SelectedItemChanged -= this.SireInfoSearch_SelectedItemChanged;
      SireInfoSearch.SelectedItemChanged += this.SireInfoSearch_SelectedItemChanged;
        
      // Receives the fresh search model and the initial sire; filling its items and any
      // preselection are left to this callback.
      initAutoComplete?.Invoke(this.SireInfoSearch, sire);

      // Reading AddSireCommand and ManageSireCommand here creates and caches them, so the menu
      // entries and the public properties share the same command instances.
      Menu = new ObservableCollection<SetupMenu>()
      {
        new SetupMenu()
        {
          Color = "#003040",
          Title = TextSourceValueConverter.Instance.GetTranslation("EventActionView_AddNewBull"),
          Command = this.AddSireCommand
        },
        new SetupMenu()
        {
          Color = "#003040",
          Title = TextSourceValueConverter.Instance.GetTranslation("EventActionView_ManageSireList"),
          Command = this.ManageSireCommand,
          IsLast = true
        }
      };
    }

    private bool _moreActionListVisible;
    private AutoCompleteSearchModel<SireModel> _sireInfoSearch;
    private ICommand _openCloseMenuCommand;
    private ICommand _removeBullCommand;
    private ICommand _addSireCommand;
    private ICommand _manageSireCommand;
    public ObservableCollection<SetupMenu> Menu { get; set; } 
    public IndexerProvider<string, string> TextSource { get;  }
    /// <summary>
    /// Not stored: the getter reads the search model's selected item, and the setter selects the
    /// item whose Id equals the given sire's Id through SelectModel.
    /// </summary>
    public SireModel Bull
    {
      get
      {
        return this.SireInfoSearch?.SelectedItem?.Model;
      }
      set
      {
        var sire = value;
        this.SireInfoSearch?.SelectModel(s => s.Id == sire?.Id);
      }
    }
    
    public bool MoreActionListVisible
    {
      get => _moreActionListVisible;
      set => SetProperty(ref _moreActionListVisible, value);
    }

    public AutoCompleteSearchModel<SireModel> SireInfoSearch
    {
      get => _sireInfoSearch;
      set
      {
        // Only the instance built in the constructor has SireInfoSearch_SelectedItemChanged
        // attached; an instance assigned here is not subscribed.
        _sireInfoSearch = value;
        this.RaisePropertyChanged(() => SireInfoSearch);
      }
    }
    
    /// <summary>
    /// Each command is created on first read and reused afterwards.
    /// </summary>
    public ICommand OpenCloseMenuCommand => _openCloseMenuCommand ?? (_openCloseMenuCommand = new MvxCommand((() => _openCloseMenu?.Invoke(this))));
    public ICommand RemoveBullCommand => _removeBullCommand ?? (_removeBullCommand = new MvxCommand(() => _removeBull?.Invoke(this)));
    public ICommand AddSireCommand => _addSireCommand ?? (_addSireCommand = new MvxCommand(() => _addSire?.Invoke(this)));
    public ICommand ManageSireCommand => _manageSireCommand ?? (_manageSireCommand = new MvxCommand(() => { _manageSire?.Invoke(this); }));
    
    private void SireInfoSearch_SelectedItemChanged(SelectItemModel<SireModel> wrapper)
    {
      // A cleared selection is ignored, so the owner is asked to check a sire only when one is
      // actually chosen.
      if (wrapper?.Model == null)
        return;
      _checkBullAssignOtherGroup?.Invoke(this, wrapper.Model);
    }
  }
}
