/*
 * Female finishing animal to create; it adds nothing to FinishingAnimalModel.
 */
namespace ObroMex.Core.Models.Cows
{
    public class NewFinishingFemaleModel : FinishingAnimalModel
    {
    }
}
