/*
 * Resource kinds, image or color; Image is the zero default.
 */
namespace ObroMex.Core.ViewModels.Dev
{
    public enum ResourceType
    {
        Image,
        Color
    }
}
