/*
 * Groups each pen's animals by main sorting reason. For a Manual reason that has a task name, the
 * task name becomes the key and label, translated only when marked localizable. Every other reason
 * is translated. GetUniqueGroupKey removes a trailing time from the key, so task names that differ
 * only by time share one group. After the rows are processed, count-only groups for unidentified
 * animals and unassigned tags are added per pen from the response meta, creating pens that had no
 * rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.ViewModels.SortingGate.SortingReport
{
	public class SortingReasonSortingReport : BaseSortingReport
	{
		public override Task<List<SortingReportPenModel>> GetSortingReportPens(SortingReportResponseModel reportResponse)
		{
			return Task.Run(() =>
			{
				_sortingReportPens.Clear();
				
				foreach (var row in reportResponse.Rows)
				{
					var sortingPen = GetSortingReportPen(row);
					
					var sortingReasonValue = row.SortingReasonCalculation.MainReason;
					
					string groupName;
					// Keeps the original reason so the group icon comes from the reason theme even
					// when the key is replaced by a task name.
					var tempSortingReason = sortingReasonValue;

					// Compares case-insensitively against the Manual enum name.
					if (sortingReasonValue.ToLower() == SortingReportType.Manual.ToString().ToLower())
					{
						if (!string.IsNullOrEmpty(row.SortingTaskNameCalculation?.Value))
						{
							sortingReasonValue = row.SortingTaskNameCalculation.Value;
							groupName = row.SortingTaskNameCalculation.IsLocalization ? TextSourceValueConverter.Instance.GetTranslation(sortingReasonValue) : sortingReasonValue;
						}
						else
						{
							groupName = TextSourceValueConverter.Instance.GetTranslation(sortingReasonValue);
						}
					}
					else
					{
						groupName = TextSourceValueConverter.Instance.GetTranslation(sortingReasonValue);
					}

					// Example: "Task (06:30)" has length 12. Substring(6,5) is "06:30", which
					// parses, and Remove(5) plus Trim leaves "Task".
					sortingReasonValue = GetUniqueGroupKey(sortingReasonValue);

					var sortingPenGroupBySortingReason = sortingPen.SortingReportPenGroupModelItems?.FirstOrDefault(g =>
						g.GroupKey.Equals(sortingReasonValue));

					if (sortingPenGroupBySortingReason == null)
					{
						// The icon is looked up only when the group is created, using the original
						// reason rather than the task-name key.
						var sortingReasonThemes = ReportHelper.GetThemesByReportName(tempSortingReason);
						
						sortingPenGroupBySortingReason = new SortingReportPenGroupModel
						{
							GroupKey = sortingReasonValue, 
							GroupName = groupName,
							GroupIcon = sortingReasonThemes.Icon,
							TintColor = "#178B82",
							AnimalItems = new ObservableCollection<AnimalItem>()
						};
                        
						sortingPen.SortingReportPenGroupModelItems?.Add(sortingPenGroupBySortingReason);
					}

					sortingPenGroupBySortingReason.GroupCount += 1;

					AddAnimalToPenGroup(row, sortingPenGroupBySortingReason);
				}
				
				// These run after all rows are processed, so they append to pens already built or
				// create pens that had no animal rows.
				AddGroupsWithoutAnimals(reportResponse.Meta.UndefinedAnimalsCountPerPen, TextSourceValueConverter.Instance.GetTranslation("UnidentifiedAnimals"), "unidentified_animals");
				AddGroupsWithoutAnimals(reportResponse.Meta.UnsignedAnimalsCountPerPen, TextSourceValueConverter.Instance.GetTranslation("UnassignedTags"), "maintenance");
				
				return _sortingReportPens;
			});
		}

		/// <summary>
		/// A null list is treated as empty. Pens are matched by exact ordinal equality of PenName
		/// with SortingPenId.
		/// </summary>
		private void AddGroupsWithoutAnimals(IEnumerable<SortingPenCowsModel> animalsCountPerPen, string groupName, string groupIcon)
		{
			foreach (var sortingPenCowsModel in animalsCountPerPen ?? Enumerable.Empty<SortingPenCowsModel>())
			{
				var sortingPenModel = _sortingReportPens.FirstOrDefault(p => p.SortingPenId.Equals(sortingPenCowsModel.PenName));

				if (sortingPenModel == null)
				{
					sortingPenModel = AddSortingPen(sortingPenCowsModel.PenName);
				}

				// The group key is the model's ToString text, not the pen name.
				AddPenGroupWithoutAnimals(sortingPenCowsModel, sortingPenModel, sortingPenCowsModel?.ToString(), groupName, groupIcon);
			}
		}
		
		/// <summary>
		/// A group is added only when the count is positive. It gets no AnimalItems, and GroupCount
		/// is set directly from CowsCount instead of being counted from rows. It is added without
		/// checking for an existing group with the same key.
		/// </summary>
		private void AddPenGroupWithoutAnimals(SortingPenCowsModel animalsCountPerPen, SortingReportPenModel sortingReportPenModel, string groupKey, string groupName, string groupIcon)
		{
			if (animalsCountPerPen != null && animalsCountPerPen.CowsCount > 0)
			{
				sortingReportPenModel.SortingReportPenGroupModelItems.Add(new SortingReportPenGroupModel
				{
					GroupKey = groupKey, 
					GroupName = groupName,
					GroupIcon = groupIcon,
					TintColor = "#178B82",
					GroupCount = animalsCountPerPen.CowsCount
				});
			}
		}
		
		private string GetUniqueGroupKey(string sortingReasonValue)
		{
			// Expects a 24-hour "HH:mm" time that ends one character before the end of the string.
			// Strings of 7 or fewer characters are left unchanged. Parsing uses the current
			// culture because the provider is null.
			if (sortingReasonValue.Length > 7 && DateTime.TryParseExact(
				sortingReasonValue.Substring(sortingReasonValue.Length - 6, 5),
				"HH:mm",
				null,
				DateTimeStyles.None,
				out _))
			{
				// Removes the last seven characters, which are the time plus one character on each
				// side of it. Trim then drops any space left before them.
				sortingReasonValue = sortingReasonValue.Remove(sortingReasonValue.Length - 7).Trim();
			}

			return sortingReasonValue;
		}
	}
}
