/*
 * Provides the shared base for entity card screens, where subclasses supply the tab dictionary,
 * entity loading and tab switching. Initialize passes the navigation parameter's entity id and
 * navigation value to CreateEntityCard. The base version stores both, and storing a changed
 * navigation value calls the SetSelectedTabAndChart hook, so a subclass must have everything that
 * hook touches ready before calling it. The orientation subscription token is the only messenger
 * state kept here.
 */
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Messages;
using ObroMex.Core.Models;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.Models.Wrappers;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels.Cards.CowCard
{
    public abstract class BaseEntityCardViewModel<EntityInfoModel> : BaseViewModel<InitParams>, ITabsContainer<CardTabs>, IBaseEntityCardViewModel where EntityInfoModel : Models.Base.BaseInfoModel
    {
        #region Messenger Subscription

        /// <summary>
        /// Token for the orientation subscription; it is null when not subscribed, and
        /// UnSubscribOrientationChanged relies on that to skip a second unsubscribe.
        /// </summary>
        private MvxSubscriptionToken _localSetupToken;

        #endregion

        #region Member Variables

        private Navigation _navigationParam;
        private CardTabs _selectedTab;
        private MvxAsyncCommand<int> _selectedTabCommand;
        private int _entityId;
        private ApplicationPlan _entityApplicationPlan;
        private EntityTypes _entityType;
        private CoreOrientation _orientation;
        private CardToolbarWrapper _toolbarViewModel;
        private EntityInfoModel _entityInfo;

        #endregion
        
        #region Properties


        public bool FromPresenter { get; set; }
        public bool IsFinishingEntity { get; set; }
       
        public abstract string EntityName { get; }
        public abstract bool IsInMemberTabs { get; }
        
        public virtual EntityInfoModel EntityInfo
        {
            get => _entityInfo;
            set => SetProperty(ref _entityInfo, value);
        }

        public Navigation NavigationParam
        {
            get {return _navigationParam; } 
            // SetProperty returns false when the value is unchanged, so assigning the same
            // navigation value again does not rerun SetSelectedTabAndChart.
            set { if (SetProperty(ref _navigationParam, value))  SetSelectedTabAndChart(); }
        }

        public CardTabs SelectedTab
        {
            get { return _selectedTab; }
            set { SetProperty(ref _selectedTab, value); }
        }
        
        
        public Dictionary<CardTabs, IMvxViewModel> Tabs { get; protected set; }

        /// <summary>
        /// Created lazily once; the view passes the tab as an int, which is cast to CardTabs before
        /// the subclass handler runs.
        /// </summary>
        public MvxAsyncCommand<int> SelectedTabCommand =>
            _selectedTabCommand ?? (_selectedTabCommand =
                new MvxAsyncCommand<int>(async tabId => await OnSelectedTabCommand((CardTabs) tabId)));
        
        public virtual int EntityId
        {
            get => _entityId;
            // Unlike the SetProperty-based properties, this raises a change notification on every
            // set, even when the id is the same.
            set
            {
                _entityId = value;
                RaisePropertyChanged(nameof(EntityId));
            }
        }

        public virtual ApplicationPlan EntityApplicationPlan
        {
            get => _entityApplicationPlan;
            set
            {
                _entityApplicationPlan = value;
                RaisePropertyChanged(nameof(EntityApplicationPlan));
            }
        }

        public virtual EntityTypes EntityType
        {
            get => _entityType;
            set
            {
                _entityType = value;
                RaisePropertyChanged(nameof(EntityType));
            }
        }

        public CoreOrientation Orientation
        {
            get { return _orientation; }
            set { SetProperty(ref _orientation, value); }
        }

        public CardToolbarWrapper ToolbarViewModel
        {
            get { return _toolbarViewModel; }
            set { SetProperty(ref _toolbarViewModel, value); }
        }

      
        #endregion

        #region VirtualMethods

        public virtual void SetSelectedTabAndChart()
        {
        }

        /// <summary>
        /// Default step of card creation. Overriding classes call it after preparing their tabs,
        /// because setting NavigationParam may run SetSelectedTabAndChart. The returned task is
        /// already complete.
        /// </summary>
        public virtual Task CreateEntityCard(int entityId, Navigation navigationParams)
        {
            EntityId = entityId;
            NavigationParam = navigationParams;
            return Task.FromResult(false);
        }
 
        #endregion

        #region Base Implementation

        public override async Task Initialize()
        {
            await CreateEntityCard(NavigationParameter.EntityId, NavigationParameter.NavigationParams);
        }

        public void SubscribOrientationChanged()
        {
            // An existing token is released first so that repeated calls do not stack handlers on
            // the messenger.
            if (AppServices.MvxMessenger.HasSubscriptionsFor<OrientationChangedMessage>() && _localSetupToken != null)
                UnSubscribOrientationChanged();

            // Handlers run on the main thread, so bindings to Orientation update from the UI
            // thread.
            _localSetupToken = AppServices.MvxMessenger.SubscribeOnMainThread<OrientationChangedMessage>(o =>
            {
                Orientation = o.Orientation;
            });
        }

        public void UnSubscribOrientationChanged()
        {
            if(_localSetupToken!=null)
            {
                AppServices.MvxMessenger.Unsubscribe<OrientationChangedMessage>(_localSetupToken);
                _localSetupToken = null;
            }
        }

        /// <summary>
        /// The new name is not used; the whole entity info is reloaded in the background without
        /// the caller awaiting it.
        /// </summary>
        public void OnEntityNameChaged(string entityName)
        {
            GetEntityInfo().SafeFireAndForget();
        }

        #endregion

        /// <summary>
        /// Steps each subclass fills in: GetEntityInfo loads the entity, InitTabs builds Tabs,
        /// InitCurrentTab loads the selected tab, and OnSelectedTabCommand handles a tab tap.
        /// </summary>
        public abstract Task GetEntityInfo();

        public abstract Task InitCurrentTab();

        public abstract Task InitTabs();

        public abstract Task OnSelectedTabCommand(CardTabs tabIndex);
    }
}
