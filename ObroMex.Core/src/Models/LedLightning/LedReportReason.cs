/*
 * Builds a reason's translated title and its category from the API model. Reasons get value
 * equality on those two fields, using a hash that is computed once at construction.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.LedLightning.API;
using ObroMex.Core.Models.Reports.Enums;

namespace ObroMex.Core.Models.LedLightning
{
    public class LedReportReason
    {
        private readonly int _hashCode;

        public string Title { get; set; }
        public ReportCategory ReportCategory { get; set; }
        
        public LedReportReason(LedReportReasonApiModel reasonApiModel)
        {
            // The quick filter's name is used only when a filter exists and is on; otherwise the
            // report name is translated.
            if (reasonApiModel.QuickFilter != null && reasonApiModel.QuickFilter.IsFilterOn)
            {
                Title = TextSourceValueConverter.Instance.GetTranslation(reasonApiModel.QuickFilter.FilterName);
            }
            else
            {
                Title = TextSourceValueConverter.Instance.GetTranslation(reasonApiModel.ReportName);
            }
            
            ReportCategory = reasonApiModel.ReportCategory;
            // The hash covers the same two fields that Equals compares. Example: category
            // BeefOperations with the title "X" hashes the string "BeefOperationsX".
            _hashCode = $"{ReportCategory}{Title}".GetHashCode();
        }
        
        public override bool Equals(object obj)
        {
            if(!(obj is LedReportReason reportReason)) return false;
            return reportReason.ReportCategory == ReportCategory && reportReason.Title == Title;
        }
        
        public override int GetHashCode() { return _hashCode; }
    }
}
