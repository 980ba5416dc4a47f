using System;
using System.IO;
using System.Linq;
using ContentSystem;
using ContentSystem.Resources;
using Evtero.Content;
using Evtero.Storage;
using Game.Tests.Evtero;
using Xunit;

namespace Game.Tests.ContentSystem
{
    public class ContentHierarchyTests
    {
        /// <summary>
        /// A content manager for each folder that holds files of its own.
        /// </summary>
        private sealed class FolderContentBuilder : IContentBuilder
        {
            private readonly global::Evtero.Game _game;

            public FolderContentBuilder(global::Evtero.Game game)
            {
                _game = game;
            }

            public IHierarchicContentManager Build(IFileStorage storage, string rootPath)
            {
                if (!storage.GetEntries().Any(e => e.Type == StorageEntry.EntryType.File))
                    return null;
                return new HierarchicContentManager(null, new ContentManager(_game, new FileStorage(storage.RootDirectory)));
            }

            public IHierarchicContentManager BuildZip(IFileStorage storage, string rootPath, string zipPath) => throw new NotSupportedException();

            public IHierarchicContentManager BuildBinary(IFileStorage storage, string rootPath, string bipPath) => throw new NotSupportedException();
        }

        private static string Read(Stream stream)
        {
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Fact]
        public void AHierarchyOverAFolderResolvesPathsThroughItsNodesTheirParentsAndRegisteredNodes()
        {
            var root = Path.Combine(Path.GetTempPath(), "content-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "ui", "menu"));
            File.WriteAllText(Path.Combine(root, "common.txt"), "common");
            File.WriteAllText(Path.Combine(root, "ui", "menu", "title.txt"), "title");
            try
            {
                using (var platform = NullPlatformTests.Platform())
                using (var game = new NullPlatformTests.TestGame(platform))
                {
                    var builder = new FolderContentBuilder(game);
                    var tree = new ContentHierarchyBuilder(builder).Build(new FileStorage(root));
                    using (var provider = new DynamicContentProvider(new ContentProvider(new ContentHierarchy(tree, null))))
                    {
                        var resources = new ResourceFactory(provider);
                        Assert.True(provider.Contains("ui/menu"));
                        Assert.False(provider.Contains("ui"));
                        Assert.Equal("title", Read(resources.OpenStream("ui/menu/title.txt")));
                        Assert.Equal("common", Read(resources.OpenStream("ui/menu/common.txt")));

                        provider.RegisterContent("ui/menu/popup", builder.Build(new FileStorage(Path.Combine(root, "ui", "menu")), root));
                        Assert.Equal("common", Read(resources.OpenStream("ui/menu/popup/common.txt")));
                        Assert.Throws<ContentException>(() => provider.Get("ui/missing"));
                    }
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
