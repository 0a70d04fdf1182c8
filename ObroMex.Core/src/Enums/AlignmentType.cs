/*
 * Three alignment positions, numbered 0 to 2 from start to end.
 */
namespace ObroMex.Core.Enums
{
    public enum AlignmentType { Start, Center, End }

}
