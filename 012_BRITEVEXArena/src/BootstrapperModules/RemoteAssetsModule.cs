/*
 * Autofac module that wires the remote assets pipeline, with every registration a container-wide
 * singleton. Several parts are registered under names and passed by name into others: the storage
 * goes into the verifier, bundle initializer, updater and downloader; the verifier goes into the
 * initializer and downloader; and the sync thread goes into the download queue and the manager
 * decorator. Key-value storages are built over named directories by passing the directory as a
 * typed parameter. Consumers of IRemoteResourceManager get a decorator that wraps the named
 * RemoteAssetsManager.
 */
using Autofac;
using Autofac.Core;
using Core.Settings;
using Core.Storage;
using RemoteResources;
using BRITEVEX.Shared.Assets;
using BRITEVEX.Shared.Assets.Logic;
using BRITEVEX.Shared.Assets.Model;

namespace BRITEVEX.Arena.BootstrapperModules
{
    public class RemoteAssetsModule : Module
	{
		/// <summary>
		/// Thread supplied by the caller and registered as an existing instance, shared by the
		/// download queue and the manager decorator under the name RemoteAssetsManagerSync.
		/// </summary>
		private readonly ThreadWithContext _remoteAssetsThreadWithContext;

		public RemoteAssetsModule(ThreadWithContext remoteAssetsThreadWithContext)
		{
			_remoteAssetsThreadWithContext = remoteAssetsThreadWithContext;
		}

        protected override void Load ( ContainerBuilder builder )
        {
            builder.RegisterType<RemoteAssetsEventAggregator>().AsSelf().SingleInstance();

            // Any constructor parameter of type IKeyValueStorage gets a storage over
            // RemoteAssetsDirectory, the same directory that is passed as the provider's
            // IDirectory.
            builder.RegisterType<RemoteAssetsProvider>().AsSelf().SingleInstance()
                .Named<IRemoteResourceProvider<string, RemoteAssetsPackage>>( "RemoteAssetsProvider" )
                .WithParameter ( ResolvedParameter.ForNamed<IDirectory>( "RemoteAssetsDirectory" ) )
                .WithParameter (
                    ( pi, ctx ) => pi.ParameterType == typeof ( IKeyValueStorage ),
                    ( pi, ctx ) => ctx.Resolve<IKeyValueStorage>( new TypedParameter( typeof ( IDirectory ), ctx.ResolveNamed<IDirectory>( "RemoteAssetsDirectory" ) ) ) );

            builder.RegisterType<RemoteAssetsStorage>().AsSelf().SingleInstance()
                .Named<IRemoteResourceStorage>( "RemoteAssetsStorage" )
                .WithParameter ( ResolvedParameter.ForNamed<IDirectory>( "RemoteAssetsDirectory" ) );

            // Settings storage uses the separate RemoteAssetsSettingsDirectory, so settings and
            // provider data are kept in different places.
            builder.RegisterType<RemoteAssetsSettings>().AsSelf().As<IRemoteResourceSettings<string, RemoteAssetsPackage>>().SingleInstance()
                .WithParameter (
                    ( pi, ctx ) => pi.ParameterType == typeof ( IKeyValueStorage ),
                    ( pi, ctx ) => ctx.Resolve<IKeyValueStorage>( new TypedParameter( typeof ( IDirectory ), ctx.ResolveNamed<IDirectory>( "RemoteAssetsSettingsDirectory" ) ) ) );

            builder.RegisterType<RemoteAssetsPackageVerifier>().SingleInstance()
                .Named<IRemoteResourceVerifier>( "RemoteAssetsVerifier" )
                .WithParameter ( ResolvedParameter.ForNamed<IRemoteResourceStorage>( "RemoteAssetsStorage" ) );

            builder.RegisterType<RemoteAssetsBundleInitializer>().AsSelf().As<IRemoteResourceBundleInitializer<string, RemoteAssetsPackage>>().SingleInstance()
                .WithParameter ( ResolvedParameter.ForNamed<IRemoteResourceStorage>( "RemoteAssetsStorage" ) )
                .WithParameter ( ResolvedParameter.ForNamed<IRemoteResourceVerifier>( "RemoteAssetsVerifier" ) );

            builder.RegisterType<RemoteAssetsBundleUpdater>().AsSelf().As<IRemoteResourceBundleUpdater<string, RemoteAssetsPackage>>().SingleInstance()
                .WithParameter ( ResolvedParameter.ForNamed<IRemoteResourceStorage>( "RemoteAssetsStorage" ) );

            // RegisterInstance means the container never creates this thread; the instance given
            // to the constructor is the one every consumer sees.
            builder.RegisterInstance( _remoteAssetsThreadWithContext ).SingleInstance().Named<ThreadWithContext>( "RemoteAssetsManagerSync" );
            builder.RegisterType<ProgressReporter<string>>().SingleInstance();

            builder.RegisterType<RemoteResourceDownloader<string, RemoteAssetsPackage>>().AsSelf().SingleInstance()
                .WithParameter ( ResolvedParameter.ForNamed<IRemoteResourceVerifier>( "RemoteAssetsVerifier" ) )
                .WithParameter ( ResolvedParameter.ForNamed<IRemoteResourceStorage>( "RemoteAssetsStorage" ) );

            builder.RegisterType<RemoteResourceBundleRepository<string, RemoteAssetsPackage>>().AsSelf().SingleInstance();

            builder.RegisterType<RemoteResourceDownloadQueue<string, RemoteAssetsPackage>>().AsSelf().SingleInstance()
                .Named<RemoteResourceDownloadQueue<string, RemoteAssetsPackage>>( "RemoteAssetsDownloadQueue" )
                .WithParameter ( ResolvedParameter.ForNamed<ThreadWithContext>( "RemoteAssetsManagerSync" ) );

            // Registered only as itself and under a name, so asking for IRemoteResourceManager
            // never yields this class directly, while resolving RemoteAssetsManager by type still
            // bypasses the decorator.
            builder.RegisterType<RemoteAssetsManager>().AsSelf().SingleInstance()
                .Named<IRemoteResourceManager<string, RemoteAssetsPackage>>( "RemoteAssetsManager" );

            // Decorator wraps the named manager and receives the sync thread; it is the only
            // unnamed IRemoteResourceManager registration in this module.
            builder.RegisterType<RemoteResourceManagerAODecorator<string, RemoteAssetsPackage>>().As<IRemoteResourceManager<string, RemoteAssetsPackage>>().SingleInstance()
                .WithParameter ( ResolvedParameter.ForNamed<ThreadWithContext>( "RemoteAssetsManagerSync" ) )
                .WithParameter ( ResolvedParameter.ForNamed<IRemoteResourceManager<string, RemoteAssetsPackage>>( "RemoteAssetsManager" ) );
        }
    }
}
