/*
 * Editor kinds for property wrappers; Text is the zero default.
 */
namespace ObroMex.Core.ViewModels.Properties
{
    public enum PropertyWrapperType
    {
        Text,
        Numeric,
        Search,
        Select,
        DateTime,
        Image
    }
}
