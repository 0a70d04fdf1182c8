/*
 * One working-list setting: an id, optional report, special-filter and animal references, and a
 * beep count.
 */
namespace ObroMex.Core.Models.WorkingList.ApiModels
{
    public class WorkingListSettingApiModel
	{
		public int Id { get; set; }

		public int? ReportId { get; set; }

		public bool? SpecialFilters { get; set; }

		public int? AnimalId { get; set; }

		public int NumberOfBeeps { get; set; }
	}
}
