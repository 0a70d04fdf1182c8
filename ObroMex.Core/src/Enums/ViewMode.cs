/*
 * Tells whether a view creates a new item or edits an existing one.
 */
namespace ObroMex.Core.Enums
{
    public enum ViewMode
    {
        New,
        Edit
    }
}
