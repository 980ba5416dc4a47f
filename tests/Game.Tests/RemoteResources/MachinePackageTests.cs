using System.IO;
using System.IO.Compression;
using System.Text;
using BRITEVEX.Shared.Machines.Logic;
using Core.Storage;
using Xunit;
using EngineZip = Evtero.Zip.ZipArchive;

namespace Game.Tests.RemoteResources
{
    public class MachinePackageTests
    {
        // Marks the named entry as LZMA (14), a method the engine does not read, in its local
        // header and in its central directory record.
        private static void MarkLzma(byte[] zip, string name)
        {
            for (var i = 0; i + 46 < zip.Length; i++)
            {
                if (zip[i] != 'P' || zip[i + 1] != 'K') continue;
                var local = zip[i + 2] == 3 && zip[i + 3] == 4;
                var central = zip[i + 2] == 1 && zip[i + 3] == 2;
                var nameAt = local ? i + 30 : i + 46;
                var length = zip[(local ? i + 26 : i + 28)];
                if ((local || central) && Encoding.ASCII.GetString(zip, nameAt, length) == name)
                    zip[i + (local ? 8 : 10)] = 14;
            }
        }

        [Fact]
        public void PackageWithAnEntryTheEngineCannotDecodeIsVerifiedAndDescribedButRejectedByDefault()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                var memory = new MemoryStream();
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    using (var writer = new StreamWriter(zip.CreateEntry("version.info").Open()))
                        writer.Write("{\"Version\":\"7\"}");
                    using (var writer = new StreamWriter(zip.CreateEntry("icons.bin", CompressionLevel.NoCompression).Open()))
                        writer.Write("packed icons");
                }
                var bytes = memory.ToArray();
                MarkLzma(bytes, "icons.bin");
                File.WriteAllBytes(Path.Combine(root, "game1002.zip"), bytes);

                var storage = new RemoteResourceStorage(new XDirectory(root), null);
                var resource = new RemoteResource { FileName = "game1002.zip" };
                Assert.True(new RemoteResourceVerifier(storage).Verify(resource, true));
                Assert.Equal("7", storage.GetResourceDescription("game1002.zip").Version);
                Assert.Throws<InvalidDataException>(() => new EngineZip(new MemoryStream(bytes)).ContainsEntry("version.info"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
