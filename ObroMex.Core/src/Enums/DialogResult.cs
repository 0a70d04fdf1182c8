/*
 * Dialog outcomes None, Cancel and Set, valued 0 to 2.
 */
namespace ObroMex.Core.Enums
{
    public enum DialogResult
    {
        None,
        Cancel,
        Set
    }
}
