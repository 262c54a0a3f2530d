/*
 * Immutable pair of a file name and path, set only by the constructor.
 */
namespace Loader
{
    public class Info
    {
        public string FileName { get; }
        public string Path { get; }

        public Info(string fileName, string path)
        {
            FileName = fileName;
            Path = path;
        }
    }
}
