/*
 * Hosts one entity card and lets the user step through a list of entities with the same card.
 * Navigation arguments supply the key type, the entity list and the starting entity; the key type
 * picks a cow, group or branch card, which then loads that entity. Moving to another index swaps
 * the card's entity id and reloads its current tab instead of building a new card. Orientation
 * messages are subscribed while the presenter is shown and forwarded to the card.
 */
namespace ObroMex.Core.ViewModels.Cards
{
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CowCard;
using Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using Messages;
using Models.Enums;
using Models.Infra;
using Models.NavigationsArgs;
using Models.Reports.Enums;
using MvvmCross.Plugin.Messenger;

#endregion

public class CardsPresenterViewModel : BaseViewModel<CardPresnterArgs>
{
	/// <summary>
	/// Set once in Initialize, then read by the analytics switch on every later move between
	/// entities.
	/// </summary>
	private ReportKeyType _reportKeyType;
	/// <summary>
	/// Non-null only between OnNavigateTo and OnNavigateFrom.
	/// </summary>
	private MvxSubscriptionToken _localSetupToken;
	private IBaseEntityCardViewModel _cardVm;
	private CoreOrientation _orientation;

	public IBaseEntityCardViewModel CardVm
	{
		get => _cardVm;
		set
		{
			_cardVm         = value;
			RaisePropertyChanged(() => CardVm);
		}
	}

	public int CurrentIndex { get; private set; }

	public List<NavigationAnimalModel> NavAnimals { get; private set; }

	/// <summary>
	/// Forwards each orientation to the hosted card, if one exists, so the card's layout follows
	/// the device.
	/// </summary>
	public CoreOrientation Orientation
	{
		get => _orientation;
		set
		{
			SetProperty(ref _orientation, value);

			if (_cardVm != null)
			{
				_cardVm.Orientation = value;
			}
		}
	}

	public override async Task Initialize()
	{
		try
		{
			if (NavigationParameter == null)
			{
				return;
			}

			_reportKeyType = NavigationParameter.KeyType;
			// The entity list is copied, so later changes to the navigation argument's list do not
			// reach NavAnimals.
			NavAnimals = new List<NavigationAnimalModel>(NavigationParameter.Entitys);

			var currentNavModel = NavAnimals.FirstOrDefault(n => n.EntityId == NavigationParameter.EntityId);

			// If the starting entity is not in the list, IndexOf(null) yields -1 and no card is
			// built, so CardVm stays null.
			CurrentIndex = NavAnimals.IndexOf(currentNavModel);

			if (currentNavModel != null)
			{
				// Animal, Cow, Male and Female all share the cow card; any other key type is only
				// logged.
				switch (_reportKeyType)
				{
					case ReportKeyType.Animal:
					case ReportKeyType.Cow:
					case ReportKeyType.Male:
					case ReportKeyType.Female:
						CardVm = new CowCardViewModel {FromPresenter = true};
						break;
					case ReportKeyType.Group:
						CardVm = new GroupCard.GroupCardViewModel {FromPresenter = true};
						break;
					case ReportKeyType.Branch:
						CardVm = new BranchCard.BranchCardViewModel {FromPresenter = true};
						break;
					default:
						AppServices.LogService.LogInfoAndBreak($"Missing Report Key Type {_reportKeyType} , For Initialize Card");
						break;
				}
			}

			if (CardVm != null)
			{
				// Only the first card load happens here; later moves go through SetCardVm.
				await CardVm.CreateEntityCard(NavigationParameter.EntityId, NavigationParameter.NavigationParams).ConfigureAwait(false);
			}
		}
		catch (Exception e)
		{
			// Errors are logged and swallowed, so a failed start leaves the presenter with no card
			// or a partly loaded one.
			AppServices.LogService.LogInfoAndBreak(e.ToString());
		}
	}

	private void SendGoogleAnalytic()
	{
		switch (_reportKeyType)
		{
			case ReportKeyType.Animal:
			case ReportKeyType.Cow:
			case ReportKeyType.Male:
			case ReportKeyType.Female:
				AppServices.AnalyticBizModelProvider.TrackEvent("navigate_between_entities", "cow", CardVm.IsFinishingEntity);
				break;
			case ReportKeyType.Group:
				AppServices.AnalyticBizModelProvider.TrackEvent("navigate_between_entities", "group", CardVm.IsFinishingEntity);
				break;
			case ReportKeyType.Branch:
				AppServices.AnalyticBizModelProvider.TrackEvent("navigate_between_entities", "branch", CardVm.IsFinishingEntity);
				break;
			default:
				AppServices.LogService.LogInfoAndBreak("Missing ReportKeyType to Send Google Analytic information");
				break;
		}
	}

	public async Task SetCardVm(int index)
	{
		try
		{
			if (index < 0 || index > NavAnimals?.Count)
			{
				return;
			}

			CurrentIndex = index;
			// Analytics are sent before the entity at the new index is checked.
			SendGoogleAnalytic();
			var currenNavModel = NavAnimals.GetItemInIndex(CurrentIndex);

			if (_cardVm == null || currenNavModel == null || currenNavModel.EntityId == 0)
			{
				return;
			}

			// The existing card is reused: only its entity id changes, and InitCurrentTab reloads
			// whichever tab is selected.
			_cardVm.EntityId = currenNavModel.EntityId;
			await CardVm.InitCurrentTab();
		}
		catch (Exception e)
		{
			AppServices.LogService.HandleException(e);
		}
	}

	#region Navigation Methods

	public override void OnNavigateFrom()
	{
		base.OnNavigateFrom();
		UnSubscribOrientationChanged();
	}

	public override void OnNavigateTo()
	{
		base.OnNavigateTo();
		SubscribOrientationChanged();
	}

	#endregion

	#region Orientation 

	private void SubscribOrientationChanged() => _localSetupToken = AppServices.MvxMessenger.SubscribeOnMainThread<OrientationChangedMessage>(OnOrientationChanged);

	private void OnOrientationChanged(OrientationChangedMessage o) => Orientation = o.Orientation;

	private void UnSubscribOrientationChanged()
	{
		AppServices.MvxMessenger.Unsubscribe<OrientationChangedMessage>(_localSetupToken);
		// The token is cleared so a later OnNavigateTo stores a fresh subscription.
		_localSetupToken = null;
	}

	#endregion
}
}
