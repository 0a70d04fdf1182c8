/*
 * Abstract base holding an animal id, its group id and name, a culled flag and a plan value. The
 * plan is read from and written to JSON through a custom converter rather than the default enum
 * handling.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.System.BizModel;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Base
{
    public abstract class BaseInfoModel
    {
        public string AnimalId { get; set; }
        public int GroupId { get; set; }
        public string GroupName { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ApplicationPlan Plan { get; set; }

        public bool IsCulled { get; set; }
    }
}
