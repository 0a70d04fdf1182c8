/*
 * Tells whether a working list is carried out with LEDs or with a wand.
 */
namespace ObroMex.Core.Enums
{
    public enum WorkingListType
    {
        Led,       

        Wand
    }
}
