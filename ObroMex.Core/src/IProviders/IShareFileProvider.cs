/*
 * Saves a memory stream under a file name, reads it back as a stream, and opens or shares the file
 * by name.
 */
using System.IO;
using System.Threading.Tasks;

namespace ObroMex.Core.IProviders
{
    public interface IShareFileProvider
    {
        Task<bool> Save(string filename, MemoryStream stream);

        Task<Stream> GetFileStreem(string fileName);

        void OpenAppChooser(string fileName, string title);

        void ShareFile(string fileName, string title);
    }
}
