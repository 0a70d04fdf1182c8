/*
 * Metadata for male animals, identical to AnimalsMetadata with nothing added.
 */
namespace ObroMex.Core.Models.Cows
{
    public class MalesMetadata: AnimalsMetadata { }
}
