/*
 * Trial details: a link, nullable days remaining and the current plan per category.
 */
namespace ObroMex.Core.Models.System.Login
{
    public class PremiumTrialInfoModel
    {
        public string             Link          { get; set; }
        public int?               RemainingDays { get; set; }
        public ActualPlanModel    ActualPlan    { get; set; }
    }
}
