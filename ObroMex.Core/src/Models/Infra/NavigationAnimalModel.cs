/*
 * Carries the id and name of an animal entity for navigation.
 */
namespace ObroMex.Core.Models.Infra
{
    public class NavigationAnimalModel
    {
        public int EntityId { get; set; }

        public string EntityName { get; set; }
    }
}
