/*
 * Wand read modes are numbered from 1, so ReadRenrevelOnly is 2 and ReadEidOnly is 3.
 */
namespace ObroMex.Core.Enums
{
    public enum WandReadMode
    {
        ReadEidAndRenrevel = 1,           
        ReadRenrevelOnly,            
        ReadEidOnly            
    }
}
