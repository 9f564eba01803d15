/*
 * Writes a stream to a file chosen beforehand, so SetOutputMedium must be called before Save; Save
 * creates or overwrites the file and copies from the stream's current position.
 */
using System.IO;
using Cyravex.Base.Prism.SelectionTool.Services;

namespace Cyravex.SelectionTool.Platform.Persistent
{
    public class FilePersistenceProvider : IPersistenceProvider
    {
        private string _filePath;

        public void Save(Stream stream)
        {
            using (var fileStream = System.IO.File.Create(_filePath))
            {
                stream.CopyTo(fileStream);
            }
        }

        public void SetOutputMedium(string filePath)
        {
            _filePath = filePath;
        }
    }

}
