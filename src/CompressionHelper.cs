/*
 * Unpacks an in-memory zip archive into a folder, creating directories and overwriting existing
 * files.
 */
using System.IO;
using System.IO.Compression;

namespace Loader
{
    public static class CompressionHelper
    {
        public static void DecompressFiles(byte[] data, string path)
        {
            using (ZipArchive archive = new ZipArchive(new MemoryStream(data)))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Plain concatenation, so path must end with a separator.
                    string file = path + entry.FullName;
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    // Folder entries have an empty Name; they only get created.
                    if (entry.Name != "")
                        entry.ExtractToFile(file, true);
                }
            }
        }
    }
}
