/*
 * Lists wand actions: pairing EID and flex, assigning flex or EID, and working lists.
 */
namespace ObroMex.Core.Enums
{
    public enum WandActionType
    {
        PairEidAndFlex,
        AssignFlex,
        WorkingList,
        AssignEid
    }
}
