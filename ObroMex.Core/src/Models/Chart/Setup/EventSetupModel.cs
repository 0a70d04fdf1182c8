/*
 * Per-event setup for a chart's event markers, with one SetupInfoModel per event kind carrying its
 * selection, legend, visibility and removability flags.
 */
namespace ObroMex.Core.Models.Chart.Setup
{
    public class EventSetupModel
    {
        public SetupInfoModel Insemination { get; set; }
        public SetupInfoModel SystemHeat { get; set; }
        public SetupInfoModel Distress { get; set; }
        public SetupInfoModel Calving { get; set; }
        public SetupInfoModel SystemHealth { get; set; }
        public SetupInfoModel PregnancyCheck { get; set; }
        public SetupInfoModel ChangeGroup { get; set; }
        public SetupInfoModel RenrevelTagReplacement { get; set; }
        public SetupInfoModel Abortion { get; set; }
        public SetupInfoModel DryOff { get; set; }
        public SetupInfoModel Weaning { get; set; }
    }
}
