/*
 * Two values: Male (0), which is also default(Sex), and Female (1).
 */
namespace ObroMex.Core.Models.Enums
{
    public enum Sex
    {
        Male,
        Female
    }
}
