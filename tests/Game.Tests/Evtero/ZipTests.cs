using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Evtero.Storage;
using Xunit;
using EngineZip = Evtero.Zip.ZipArchive;

namespace Game.Tests.Evtero
{
    public class ZipTests
    {
        private static MemoryStream Archive()
        {
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                void Add(string name, string text, CompressionLevel level)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(name, level).Open()))
                        writer.Write(text);
                }
                Add("assets/config.json", "{\"stored\":true}", CompressionLevel.NoCompression);
                Add("assets/ui/readme.txt", string.Concat(Enumerable.Repeat("deflated text ", 500)), CompressionLevel.Optimal);
                Add("other.txt", "outside", CompressionLevel.NoCompression);
            }
            stream.Position = 0;
            return stream;
        }

        private static string ReadAll(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        [Fact]
        public void AssetStorageReadsStoredAndDeflatedEntriesOfAnArchive()
        {
            using (var storage = new ZipStorage(new EngineZip(Archive()), "assets"))
            {
                var entries = storage.GetEntries().Select(e => e.Type + " " + e.Path).OrderBy(s => s).ToArray();
                Assert.Equal(new[] { "Directory assets/ui/", "File assets/config.json" }, entries);

                Assert.Equal("{\"stored\":true}", ReadAll(storage.OpenStream("config.json")));
                using (var ui = storage.CreateSubStorage("ui"))
                {
                    Assert.True(ui.StreamExists("readme.txt"));
                    Assert.Equal(string.Concat(Enumerable.Repeat("deflated text ", 500)), ReadAll(ui.OpenStream("readme.txt")));
                }
                Assert.False(storage.StreamExists("other.txt"));
                Assert.Null(storage.OpenStream("missing.txt"));
            }
        }

        [Fact]
        public void ArchiveWithoutCentralDirectoryIsRejected()
        {
            var bytes = Archive().ToArray();
            var broken = new MemoryStream(bytes, 0, bytes.Length - 22);
            Assert.Throws<InvalidDataException>(() => new EngineZip(broken).ContainsEntry("assets/config.json"));
        }

        [Fact]
        public void ADeflatedStreamReadInSmallPiecesGivesAllItsBytes()
        {
            var compressed = new MemoryStream();
            using (var deflate = new DeflateStream(compressed, CompressionLevel.Optimal, true))
                deflate.Write(new byte[5000], 0, 5000);
            compressed.Position = 0;

            using (var inflate = new global::Evtero.Zlib.InflateStream(compressed, global::Evtero.Zlib.WindowBits.Deflate))
            {
                var piece = new byte[64];
                int total = 0, read;
                while ((read = inflate.Read(piece, 0, piece.Length)) > 0)
                    total += read;
                Assert.Equal(5000, total);
            }
        }
    }
}
