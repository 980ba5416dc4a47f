/*
 * Keeps three objects per game id: the content hierarchy holder, the factory built from its map,
 * and the "slot" resource manager that factory creates. They are stored in three public
 * dictionaries that share the same keys. Prepare builds these objects for each id and reshapes the
 * hierarchy so that "slot" and "bonus" sit under "common". It then hangs the game root under the
 * shared "Game/Common" content manager, releases any earlier entries for that id and stores the
 * new ones. Clear removes, unloads and disposes the same three entries, and skips any it does not
 * hold.
 */
using Evtero;
using SF.Common.Resources;
using SF.Common.Screen;
using BRITEVEX.Machines.Resources;
using BRITEVEX.Shared.Common;
using System.Collections.Generic;
 

namespace SOLMETOR.Controllers.Game {
    public class MachineResourceFactoryCache {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger( "MachineResourceFactoryCache" );
        private readonly SF.Common.Resources.IResourceManager _resourceManager;
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
 

        /// <summary>
        /// Fetched once in the constructor; the root of every prepared game is attached as a child
        /// here until that game is cleared or prepared again.
        /// </summary>
        private readonly Evtero.Content.IHierarchicContentManager _commonContentManager;
        /// <summary>
        /// These three dictionaries are kept in step by Prepare and Clear: an id is added to all
        /// three together and removed from whichever hold it.
        /// </summary>
        public Dictionary<int, MachineResourceFactory> MachineResourceFactories = new Dictionary<int, MachineResourceFactory>();
        public Dictionary<int, ResourceHierarchyHolder> MachineResourceHolders = new Dictionary<int, ResourceHierarchyHolder>();
        public Dictionary<int, BRITEVEX.Machines.Resources.IResourceManager> ResourceManagers = new Dictionary<int, BRITEVEX.Machines.Resources.IResourceManager>();
        public MachineResourceFactoryCache( SF.Common.Resources.IResourceManager resourceManager, IGameContentProvider gameContentProvider, ScreenSettings screenSettings ) {
            _resourceManager = resourceManager;
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _commonContentManager = _resourceManager.GetContentManager( "Game/Common" ); 
        }
        protected virtual string IconsPath => "icons.object";
        protected virtual string SoundsPath => "sounds.object";
        protected virtual string AnimIconsPath => "sceneIconsAnim.object";
        public void Prepare( params int[] gameIds ) {
            foreach ( var gameId in gameIds ) {
                Log.Info( $"Prepare resources for gameId {gameId}" );
                // Each call asks the provider for a holder whose Map names content managers such
                // as "common", "slot" and "bonus" and whose Root parents them.
                var resourceHolder = _gameContentProvider.GameContentManagers( gameId );
                // The hierarchy is reshaped before the root joins the shared tree and before the
                // factory reads the map.
                BuildContentHierarchy( resourceHolder );
                _commonContentManager.AddChild( resourceHolder.Root );
                var resourceFactory = new MachineResourceFactory( resourceHolder.Map, gameId );
                // The manager stored for this id is the one the factory creates for the "slot"
                // key.
                var machineResourceManager = resourceFactory.Create( "slot" );
                Log.Info( $"Prepare resources,  MachineResourceHolders.ContainsKey  = {MachineResourceHolders.ContainsKey( gameId )}" );
                // The old holder is disposed only after the new one is built; its earlier manager
                // is unloaded and its earlier factory disposed before they are overwritten.
                if ( ResourceManagers.ContainsKey( gameId ) ) {
                    ResourceManagers[ gameId ].Unload( true );
                }
                if ( MachineResourceHolders.ContainsKey( gameId ) ) {
                    _commonContentManager.RemoveChild( MachineResourceHolders[ gameId ].Root );
                    MachineResourceHolders[ gameId ].Dispose();
                }
                if ( MachineResourceFactories.ContainsKey( gameId ) ) {
                    MachineResourceFactories[ gameId ].Dispose();
                }
                // The indexer adds the entry or replaces the earlier one, so a repeated id ends
                // with a single set of objects.
                MachineResourceFactories[ gameId ] = resourceFactory;
                MachineResourceHolders[ gameId ] = resourceHolder;
                ResourceManagers[ gameId ] = machineResourceManager;
                Log.Info( $"Prepare resources,  MachineResourceHolders[{gameId}] = {MachineResourceHolders[ gameId ]}" );
            }
        }
        public void Clear( params int[] gameIds ) {
            foreach ( var gameId in gameIds ) {
                Log.Info( $"Clear resources for gameId {gameId}" );
                if ( ResourceManagers.ContainsKey( gameId ) ) {
                    var rm = ResourceManagers[ gameId ];
                    // The entry is removed from the dictionary before unloading, so the dictionary
                    // no longer lists it even if the unload throws.
                    ResourceManagers.Remove( gameId );
                    rm.Unload( true );
                }
                Log.Info( $"Clear resources,  MachineResourceHolders.ContainsKey = {MachineResourceHolders.ContainsKey( gameId )}" );
                if ( MachineResourceHolders.ContainsKey( gameId ) ) {
                    var holder = MachineResourceHolders[ gameId ];
                    MachineResourceHolders.Remove( gameId );
                    // The root is detached from the shared tree before the holder is disposed.
                    _commonContentManager.RemoveChild( holder.Root );
                    holder.Dispose();
                    Log.Info( $"Clear resources,  dispose MachineResourceHolders " );
                }
                if ( MachineResourceFactories.ContainsKey( gameId ) ) {
                    var factory = MachineResourceFactories[ gameId ];
                    MachineResourceFactories.Remove( gameId );
                    factory.Dispose();
                }
            }
        }
        private void BuildContentHierarchy( ResourceHierarchyHolder resourceHolder ) {
            // Without a "common" entry, the hierarchy is left exactly as the provider built it.
            if ( !resourceHolder.Map.TryGetValue( "common", out var commonContent ) ) {
                return;
            }
            AddToCommon( "slot", resourceHolder.Map, resourceHolder.Root, commonContent );
            AddToCommon( "bonus", resourceHolder.Map, resourceHolder.Root, commonContent );
        }
 
        /// <summary>
        /// Moves the content named by key from root to common; a missing key leaves content null
        /// and nothing changes. For example, with "common" and "slot" present but no "bonus",
        /// "slot" moves and the "bonus" call does nothing.
        /// </summary>
        private void AddToCommon( string key, Dictionary<string, Evtero.Content.IHierarchicContentManager> map, Evtero.Content.IHierarchicContentManager root, Evtero.Content.IHierarchicContentManager common ) {
            map.TryGetValue( key, out var content );
            if ( content != null ) {
                root.RemoveChild( content );
                common.AddChild( content );
            }
        }
    }
}
