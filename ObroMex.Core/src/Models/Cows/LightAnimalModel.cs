/*
 * Minimal animal reference: its id and display name.
 */
namespace ObroMex.Core.Models.Cows
{
    public class LightAnimalModel
    {
        public int Id { get; set; }
        public string AnimalName { get; set; }
    }
}
