// Stands in for the ShaneControl library's CompressManager (7z unpacking), handed on to SharpCompress.
using System;
using System.IO;
using System.Linq;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;
using SharpCompress.Readers;

namespace ShaneControl.Common
{
    public class CompressManager
    {
        public static CompressManager Manager { get; } = new CompressManager();

        /// <summary>Raised per unpacked file with a boxed (int percent, string name) tuple.</summary>
        public event EventHandler<object> UnCompressProgress;

        /// <summary>Unpacks the 7z archive beside itself, or into a folder called name when isNameFolder.</summary>
        public void SevenZipUnCompress(string archivePath, string name, bool isNameFolder)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(archivePath));
            if (isNameFolder)
                dir = Path.Combine(dir, name);
            Directory.CreateDirectory(dir);
            using (var archive = SevenZipArchive.OpenArchive(archivePath))
            {
                int total = Math.Max(1, archive.Entries.Count(p => !p.IsDirectory)), done = 0;
                using (var reader = archive.ExtractAllEntries())
                {
                    while (reader.MoveToNextEntry())
                    {
                        if (reader.Entry.IsDirectory)
                            continue;
                        reader.WriteEntryToDirectory(dir, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                        UnCompressProgress?.Invoke(this, (++done * 100 / total, name));
                    }
                }
            }
        }
    }
}
