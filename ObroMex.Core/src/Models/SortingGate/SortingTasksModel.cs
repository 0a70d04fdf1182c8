/*
 * Wraps the task list that the JSON carries under the "tasks" key.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingTasksModel
    {
        #region Properties

        [Newtonsoft.Json.JsonProperty(PropertyName = "tasks")]
        public List<SortingTaskModel> Tasks { get; set; } 
        #endregion
    }
}
