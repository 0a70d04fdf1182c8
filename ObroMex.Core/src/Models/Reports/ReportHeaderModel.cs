/*
 * Represents one report in a list built from item templates. It holds the report's key, name and
 * category and its favorite state. It also holds the commands that a caller assigns for toggling
 * the favorite and opening the report.
 */
using System.Windows.Input;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Infra.Interface;
using ObroMex.Core.Models.Reports.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Reports
{
    public class ReportHeaderModel : ITemplate
    {
        public int Key { get; set; }

        public string Name { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ReportCategory Category { get; set; }

        /// <summary>
        /// FavoriteIcon is derived from this flag on every read: true gives "favorites", false
        /// gives "favorites_remove".
        /// </summary>
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Starts true unless a caller sets it otherwise.
        /// </summary>
        public bool HasFavoriteAction { get; set; } = true;

        // Item Template row count
        public int RowCount { get; set; }

        // Item Template Enter action enable/disable
        public bool CanEnter => true;

        // Favorite icon toggle
        public string FavoriteIcon => IsFavorite ? "favorites" : "favorites_remove";

        // Favorite Action
        public ICommand SetFavoriteAction { get; set; }

        public ICommand SelectedReportAction { get; set; }
    }
}
