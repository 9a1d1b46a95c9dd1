// Stand-in for the zip library that SynoVan.MozNet embeds and calls by reflection: FastZip with
// the one ExtractZip overload SharpZipWrapper looks up, handing on to System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace ICSharpCode.SharpZipLib.Zip
{
    public class FastZip
    {
        // Extracts every entry of the zip stream under targetDirectory; an existing file is
        // replaced only when overwrite is true.
        public void ExtractZip(Stream inputStream, string targetDirectory, bool overwrite)
        {
            using (var archive = new ZipArchive(inputStream, ZipArchiveMode.Read, true))
            {
                foreach (var entry in archive.Entries)
                {
                    var path = Path.Combine(targetDirectory, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    if (entry.Name.Length == 0 || (!overwrite && File.Exists(path))) continue;
                    using (var source = entry.Open())
                    using (var target = File.Create(path))
                        source.CopyTo(target);
                }
            }
        }
    }
}
