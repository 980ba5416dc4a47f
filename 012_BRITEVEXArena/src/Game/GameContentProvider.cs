/*
 * Opens a game's resource package and builds its resource hierarchy. GameContentManagers finds the
 * zip for a game id and builds the map and content manager from it. It returns them in a holder
 * that also receives the zip's Dispose.
 */
using System;
using Core.Storage;
using Evtero;
using Evtero.Storage;
using Evtero.Utils;
using Evtero.Zip;
using SF.Common;
using SF.Common.Resources;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;

namespace BRITEVEX.Arena.Game
{
    public class GameContentProvider : IGameContentProvider, IDisposable
    {
        private readonly Evtero.Game _game;
        private readonly IFileStorage _resStorage;
        private readonly IFileStorage _overrideResStorage;
        private readonly IFileStorage _assetsStorage;

        #region Constructors

        public GameContentProvider(Evtero.Game game, IDirectory resDir, IDirectory overrideResDir)
        {
            _game = game;
            _resStorage = new FileStorage(resDir.Path);
            _overrideResStorage = new FileStorage(overrideResDir.Path);
            _assetsStorage = game.Platform.FileSystem.AssetStorage;
        }

        #endregion

        #region IGameContentProvider implementation

        public ResourceHierarchyHolder GameContentManagers(int gameId)
        {
            var resourceHierarchyBuilder = new ResourceHierarchyBuilder(_game);
            var gameZip = new ZipStorage(GetGameZipFile(gameId), string.Empty);
            resourceHierarchyBuilder.Build(gameZip);
            return new ResourceHierarchyHolder(resourceHierarchyBuilder.Map, resourceHierarchyBuilder.ContentMgr, gameZip.Dispose);
        }

        private ZipArchive GetGameZipFile(int gameId)
        {
            // The override directory is consulted only when RemoteResourcesMode.IsOverride is set.
            // Otherwise lookup starts at the platform asset storage and falls back to the resource
            // directory, each step used only when the previous one returned null.
            var zip = RemoteResourcesMode.IsOverride ? _overrideResStorage.CreateZipArchive(GetPackageName(gameId)) : null;
            return zip ?? _assetsStorage.CreateZipArchive(GetPackageName(gameId)) ?? _resStorage.CreateZipArchive(GetPackageName(gameId));
        }

        private static string GetPackageName(int gameId)
        {
            // Game id 7 yields game7.zip.
            return $"game{gameId}.zip";
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            // Only the two storages built in the constructor are disposed; the asset storage comes
            // from the platform file system.
            _resStorage.Dispose();
            _overrideResStorage.Dispose();
        }

        #endregion
    }
}
