/*
 * Lists group routine events and opens the create or edit screen for them. Each time the view
 * appears, the read-only flag is refreshed and OnRefreshList reloads the events. The metadata is
 * fetched alongside the events only until it has loaded once. That cached metadata travels with
 * the chosen wrapper, or with null for a new event, to GroupRoutineEventsCreateViewModel, which
 * builds its type and group pickers from it.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.GroupEvents;
using ObroMex.Core.Models.GroupEvents.Wrappers;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.ViewModels.Settings;
using MvvmCross.Commands;

#endregion

namespace ObroMex.Core.ViewModels.GroupRoutineEvents
{
    /// <summary>
    /// The StringValue of the navigation parameters is passed on to the settings toolbar.
    /// </summary>
    public class GroupRoutineEventsListViewModel : BaseViewModel<InitParams>, ISettingsSetup
    {
        #region Props

        /// <summary>
        /// Fetched lazily by OnRefreshList and then kept; a failed fetch leaves it null, so the
        /// next refresh retries.
        /// </summary>
        private GroupRoutineEventsMetadata _metadateModel;

        private SettingsToolbarWrapper _settingsToolBarViewModel;
        public SettingsToolbarWrapper SettingsToolBarViewModel { get => _settingsToolBarViewModel; set => SetProperty(ref _settingsToolBarViewModel, value); }

        // Items
        private ObservableCollection<GroupRutineEventWrapper> _items;
        public ObservableCollection<GroupRutineEventWrapper> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);
            }
        }

        // Pull to refresh
        private bool _isRefreshing;
        /// <summary>
        /// Unlike the other properties, this raises a change notification on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        private bool _isListEmpty;
        public bool IsListEmpty
        {
            get => _isListEmpty;
            set
            {
                SetProperty(ref _isListEmpty, value);

                RaisePropertyChanged(nameof(ShowAddNewItemButton));
            }
        }

        /// <summary>
        /// Re-raised by the IsListEmpty setter; the button shows only when the list has items and
        /// the user is not view-only.
        /// </summary>
        public bool ShowAddNewItemButton => !IsListEmpty && !IsViewOnlyUser;

        private bool _isReadOnly;

        public bool IsReadOnly { get => _isReadOnly; set => SetProperty(ref _isReadOnly, value); }

        // Commands
        private ICommand _newItemCommand;
        public ICommand NewItemCommand => _newItemCommand ?? (_newItemCommand = new MvxAsyncCommand(OnNewItem));

        private ICommand _editItemCommand;
        public ICommand EditItemCommand => _editItemCommand ?? (_editItemCommand = new MvxAsyncCommand<GroupRutineEventWrapper>(OnEditItem));

        private ICommand _refreshCommand;
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new MvxAsyncCommand(OnRefreshList));

        #endregion

        #region Overrides

        public override async Task Initialize()
        {
            await base.Initialize();

            SettingsToolBarViewModel = new SettingsToolbarWrapper(this, NavigationParameter.StringValue, false, null);
        }

        /// <summary>
        /// Runs on every appearance, so returning from the create screen reloads the list and picks
        /// up any new, edited or deleted event.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            IsReadOnly = IsViewOnlyUser;

            await OnRefreshList();
        }

        #endregion

        #region Private

        /// <summary>
        /// The metadata request joins only while no metadata is cached; both requests run on the
        /// thread pool and are awaited together. A failed or empty events call still replaces Items
        /// with an empty collection. An exception from either task is logged. The finally block
        /// derives IsListEmpty from Items and clears both busy flags.
        /// </summary>
        private async Task OnRefreshList()
        {
            try
            {
                IsLoading = true;

                var tasks = new List<Task> ();

                if (_metadateModel == null)
                {
                    tasks.Add(Task.Run(async () =>
                    {
                        var result = await AppServices.DataService.GetGroupRoutineEventsMetadataBreeding();

                        if (result.SucessWithData)
                        {
                            _metadateModel = result.Data;
                        }
                    }));    
                }

                tasks.Add(Task.Run(async () =>
                {
                    var result = await AppServices.DataService.GetGroupRoutineEventsBreeding();

                    var itemSource = new List<GroupRutineEventWrapper>();

                    if (result.SucessWithData)
                    {
                        foreach (var eventModel in result.Data.Result)
                        {
                            itemSource.Add(new GroupRutineEventWrapper(eventModel));
                        }    
                    }

                    Items = new ObservableCollection<GroupRutineEventWrapper>(itemSource);
                }));

                await Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsListEmpty = Items.IsNullOrEmpty();

                IsRefreshing = false;
                IsLoading = false;
            }
        }

        /// <summary>
        /// View-only users get no navigation; the null wrapper tells the create screen to start a
        /// new event.
        /// </summary>
        private async Task OnNewItem()
        {
            if (IsReadOnly)
            {
                return;
            }

            await AppServices.NavigationService.NavigateToView<GroupRoutineEventsCreateViewModel, (GroupRutineEventWrapper, GroupRoutineEventsMetadata)>((null, _metadateModel));
        }

        /// <summary>
        /// Passes the tapped wrapper, whose event the create screen edits in place of a new one,
        /// together with the cached metadata.
        /// </summary>
        private async Task OnEditItem(GroupRutineEventWrapper eventWrapper)
        {
            if (IsReadOnly)
            {
                return;
            }

            await AppServices.NavigationService.NavigateToView<GroupRoutineEventsCreateViewModel, (GroupRutineEventWrapper, GroupRoutineEventsMetadata)>((eventWrapper, _metadateModel));
        }


        #endregion

    }
}
