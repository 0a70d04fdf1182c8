/*
 * Identifies the wand type, with Unknown as the zero value ahead of the two named kinds.
 */
namespace ObroMex.Core.Enums
{
    public enum WandType
    {
        Unknown,
        Allflex,
        Agrident
    }
}
