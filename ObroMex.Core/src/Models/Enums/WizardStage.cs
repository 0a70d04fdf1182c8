/*
 * Two wizard stages: Stage1 (0), which is the default, and Stage2 (1).
 */
namespace ObroMex.Core.Models.Enums
{
    public enum WizardStage
    {
        Stage1,
        Stage2
    }
}
