/*
 * Breeding comment kinds numbered implicitly from NaturalBreeding (0) to AutomaticNaturalBreeding
 * (2).
 */
namespace ObroMex.Core.Models.Enums
{
    public enum BreedingCommentType
    {
        NaturalBreeding,
        EmbryoTransfer,
        AutomaticNaturalBreeding
    }
}
