/*
 * One failure from saving a chart setup: a description and the field it concerns.
 */
namespace ObroMex.Core.Models.Chart.Setup
{
    public class SetupErrorModel
    {
        public string Description { get; set; }
        public string FieldName { get; set; }
    }
}
