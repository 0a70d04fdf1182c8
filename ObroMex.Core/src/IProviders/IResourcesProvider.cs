/*
 * Loads image and GIF bytes by resource name and builds font paths. The font extension defaults to
 * .otf.
 */
using System.Threading.Tasks;

namespace ObroMex.Core.IProviders
{
    public interface IResourcesProvider
    {
        byte[] GetImageByteArray(string imageRes);

        Task<byte[]> GetGifAnimationByteArrayAsync(string imageRes);

        string GetFontResourcePath(string fontName, string fontExtention = ".otf");
    }
}
