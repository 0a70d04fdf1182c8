/*
 * Holds the display state of one report row: its title, badge, breeding window, group, lactation
 * icon, action items and the cells shown for the chosen report layout. Setting ReportDisplayType
 * picks the visible cells from DisplayCells, so DisplayCells must be filled first. Tapping the
 * breeding window creates a dialog view model from the row's current values and passes it to the
 * callback given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Client;
using ObroMex.Core.ViewModels.Reports;
using MvvmCross.Commands;
using ObroMex.Core.ViewModels.Reports.Dialogs;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Enums;

namespace ObroMex.Core.ViewModels.Reports
{
	public class ReportRowViewModel : MvvmCross.ViewModels.MvxNotifyPropertyChanged
	{
		private readonly Action<BreedingWindowDialogViewModel> _onClickBreedingWindow;
		private List<ReportCellDataContext> _cells;
		private string _displayTitle;
		private BadgeWrapper _badge;
		private BreedingWindowWrapper _breedingWindow;
		private string _groupName;
		private string _lactationIcon;
		private List<ReportActionItem> _actionItems;
		private ReportType _reportDisplayType;

		/// <summary>
		/// Every cell of the row, keyed by string; ReportDisplayType reads its Values to fill
		/// Cells.
		/// </summary>
		public Dictionary<string, ReportCellDataContext> DisplayCells { get; set; }
		public List<ReportCellDataContext> Cells
		{
			get { return _cells; }
			set { SetProperty(ref _cells, value); }
		}

		public string DisplayTitle
		{
			get { return _displayTitle; }
			set { SetProperty(ref _displayTitle, value); RaisePropertyChanged(nameof(UseSmallTitle)); }
		}

		public bool UseSmallTitle
		{
			// True only for titles longer than 10 characters, so an 11-character title gives true;
			// a null title gives false because the lifted comparison with null is false.
			get { return DisplayTitle?.Length > 10; }
		}

		public int RowNumber { get; set; }
		public BadgeType BadgeType { get; set; }

		public BadgeWrapper Badge
		{
			get { return _badge; }
			set
			{
				if (SetProperty(ref _badge, value))
				{
					RaisePropertyChanged(() => this.HasBreedingWindow);
				}
			}
		} 

		public BreedingWindowWrapper BreedingWindow
		{
			get { return _breedingWindow; }
			set
			{
				if (SetProperty(ref _breedingWindow, value))
				{
					RaisePropertyChanged(() => this.HasBreedingWindow);
				}
			}
		}

		public bool HasBreedingWindow
		{
			get
			{
				// Shows the breeding window only when one is set and the badge is not showing,
				// which is why both the Badge and BreedingWindow setters raise this property.
				return BreedingWindow != null && Badge?.HasBadge != true;
			}
		}

		public string GroupName
		{
			get { return _groupName; }
			set { SetProperty(ref _groupName, value); }
		}

		public LactationStatuses LactationStatuses { get; set; }

		public string LactationIcon
		{
			get { return _lactationIcon; }
			set { SetProperty(ref _lactationIcon, value); }
		}

		public Action<ReportRowViewModel> NavigationAction { get; set; }
		
		public List<ReportActionItem> ActionItems
		{
			get { return _actionItems; }
			set { SetProperty(ref _actionItems, value); }
		}

		/// <summary>
		/// A row counts as editable as soon as it has one action item; the constructor starts it
		/// with an empty list.
		/// </summary>
		public bool IsEditable => ActionItems.Count > 0;

		public void NavigateTo()
		{
			NavigationAction?.Invoke(this);
		}

		public ReportType ReportDisplayType
		{
			get { return _reportDisplayType; }
			set
			{
				// The field is set without an equality check, so every assignment rebuilds Cells
				// from DisplayCells.
				_reportDisplayType = value;
				if (_reportDisplayType == ReportType.Short)
				{
					// Short keeps only the cells flagged Short; Long takes them all; any other
					// value leaves Cells as it was.
					Cells = DisplayCells.Values.Where(c => c.ReportDisplayType == ReportType.Short).ToList(); ;
				}
				else if (_reportDisplayType == ReportType.Long)
				{
					Cells = DisplayCells.Values.ToList(); ;
				}
			}
		}

		public int? NavigationId { get; set; }

		public ReportRowViewModel(Action<BreedingWindowDialogViewModel> onClickBreedingWindow)
		{
			ActionItems = new List<ReportActionItem>();
			_onClickBreedingWindow = onClickBreedingWindow;
		}

		private ICommand _openBreedingWindowDialogCommand;
		public ICommand OpenBreedingWindowDialogCommand
		{
			// The command is created on first read and reused afterwards.
			get => _openBreedingWindowDialogCommand = _openBreedingWindowDialogCommand ?? new MvxCommand(OnOpenBreedingWindowDialog);
		}

		private void OnOpenBreedingWindowDialog()
		{
			// The dialog is built from the row's values at the moment of the tap, not at
			// construction.
			_onClickBreedingWindow?.Invoke(new BreedingWindowDialogViewModel(
				BreedingWindow, 
				GroupName, 
				DisplayTitle, 
				LactationStatuses));
		}
	}
}
