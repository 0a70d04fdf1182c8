/*
 * Describes one search hit and builds its display title from name, optional translation and alias.
 */
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Converters;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Search
{
    public class SearchEntity
    {
        public EntityTypes EntityType { get; set; }

        public int EntityId { get; set; }

        public string EntityName { get; set; }

        public string EntityAlias { get; set; }

        public string EntityRfidTagNumber { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public BeefOperationType OperationType { get; set; }

        public bool IsLocalization { get; set; }

        /// <summary>
        /// Only Cow, Male and YoungStock count as animals. Every other entity type gives false.
        /// </summary>
        public bool IsAnimal => EntityType == EntityTypes.Cow || EntityType == EntityTypes.Male || EntityType == EntityTypes.YoungStock;

        /// <summary>
        /// Computed on each read. When IsLocalization is set, EntityName is looked up in the
        /// localization text source. The alias is then appended in parentheses with no space, so
        /// name "A12" with alias "7" gives "A12(7)".
        /// </summary>
        public string DisplayTitle
        {
            get
            {
                var res = EntityName;

                if (IsLocalization)
                {
                    res = AppServices.GetIocDependcy<ILocalizationService>().TextSource[res];
                }

                return res + (string.IsNullOrEmpty(EntityAlias) ? "" : "(" + EntityAlias + ")");
            }
        }
    }
}
