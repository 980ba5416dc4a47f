/*
 * Registers with Autofac the parts that download, store, verify and provide remote resources for
 * an arena. Settings objects, the download worker settings and the version comparer are
 * container-wide singletons. Most other services are created once per lifetime scope tagged
 * GameScope.Arena, so resolving them outside such a scope fails. Named registrations wire the
 * parts together: the registered IRemoteResourceManager is a decorator that receives the base
 * manager by the name "RemoteResourceManager" and the shared thread context by the name
 * "RemoteResourceManagerSync". Several services receive the storage registered under the name
 * "RemoteResourceStorage".
 */
using System;

using Core.Storage;

using RemoteResources;

using BRITEVEX.Shared;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.RemoteResources;

using Autofac;
using Autofac.Builder;
using Autofac.Core;

using DynamicConfig;

namespace BRITEVEX.Arena.BootstrapperModules {
	/// <summary>
	/// Built with a thread context supplied by the caller, then loaded into a ContainerBuilder.
	/// </summary>
	public class RemoteResourcesModule : Module {
		/// <summary>
		/// Number of seconds used for the HTTP timeout when dynamic config has no value; for
		/// example, 30 becomes a 30-second TimeSpan.
		/// </summary>
		private static readonly int    RemoteResources_HttpTimeout   = 30;
		private static readonly bool   RemoteResources_ChunkedDownload = true;
		private static readonly bool   RemoteResources_ForceCancelReadOnTokenCancel = true;
		private static readonly bool   RemoteResources_SetReadTimeout 			   = true;
		/// <summary>
		/// Number of seconds used for the read timeout when dynamic config has no value.
		/// </summary>
		private static readonly int    RemoteResources_ReadTimeout 			   	   = 15;

		/// <summary>
		/// Registered as ExternallyOwned, so disposing the container or a scope leaves this thread
		/// context running; the caller owns its lifetime.
		/// </summary>
		private readonly ThreadWithContext _remoteResourcesThreadWithContext;

		public RemoteResourcesModule(ThreadWithContext remoteResourcesThreadWithContext) {
			_remoteResourcesThreadWithContext = remoteResourcesThreadWithContext;
		}

		#region Module implementation

		protected override void Load(ContainerBuilder builder) {
			builder.RegisterType<RemoteResourcesConfig>().As<IRemoteResourcesConfig>();

			// Registered only by name, so a service gets this instance only when its registration
			// asks for "RemoteResourceManagerSync" through ResolvedParameter.ForNamed.
			builder.RegisterInstance(_remoteResourcesThreadWithContext)
					.Named<ThreadWithContext>("RemoteResourceManagerSync")
					.SingleInstance()
					.ExternallyOwned();

			// Shared manager settings
			builder.RegisterType<RemoteResourceManagerSettings>()
					.SingleInstance();
			builder.RegisterType<RemoteResourceDownloadQueueSettings>()
					.SingleInstance();
			builder.RegisterType<RemoteResourceDownloaderSettings>()
					.SingleInstance();

			// Download worker
			builder.Register(c => {
                // Because of SingleInstance, this lambda runs once, at the first resolution.
                // Config values are read at that moment, and later changes to them do not reach
                // the settings.
                var dconf = c.Resolve<IDynamicConfig>();
                int httpTimeout;
                // When TryGet returns false, the compiled default is used. If the key holds 45,
                // the worker gets a 45-second timeout.
                if(!dconf.TryGet("remote_resources:http_timeout", out httpTimeout))
                    httpTimeout = RemoteResources_HttpTimeout;

                bool chunkedDownload;
                if (!dconf.TryGet("remote_resources:chunked_download", out chunkedDownload))
                    chunkedDownload = RemoteResources_ChunkedDownload;

                // Like the other keys, this falls back to a compiled constant when dynamic config
                // has no value for it.
                bool forceCancelReadOnTokenCancel;
                if (!dconf.TryGet("remote_resources:force_cancel_read_on_token_cancel", out forceCancelReadOnTokenCancel))
                    forceCancelReadOnTokenCancel = RemoteResources_ChunkedDownload;

                bool setReadTimeout;
                if (!dconf.TryGet("remote_resources:set_read_timeout", out setReadTimeout))
                    setReadTimeout = RemoteResources_SetReadTimeout;

                int readTimeout;
                if (!dconf.TryGet("remote_resources:read_timeout", out readTimeout))
                    readTimeout = RemoteResources_ReadTimeout;

				// Both timeouts are given as whole seconds and converted here. For example, the
				// defaults of 30 and 15 become 30 s and 15 s.
				var result = new DownloadWorkerSettings(TimeSpan.FromSeconds(httpTimeout), setReadTimeout, TimeSpan.FromSeconds(readTimeout), chunkedDownload,
					forceCancelReadOnTokenCancel);
				return result;
			}).SingleInstance();

			// No lifetime is set, so every resolution creates a new DownloadWorker that shares the
			// singleton DownloadWorkerSettings.
			builder.RegisterType<DownloadWorker>();

			// Remote resource manager
			builder.RegisterType<RemoteResourceManagerAODecorator<int, RemoteResource>>()
					.WithParameter(ResolvedParameter.ForNamed<ThreadWithContext>("RemoteResourceManagerSync"))
					.WithParameter(ResolvedParameter.ForNamed<IRemoteResourceManager<int, RemoteResource>>("RemoteResourceManager"))
					.As<IRemoteResourceManager<int, RemoteResource>>()
					.InstancePerMatchingLifetimeScope(GameScope.Arena);

			// Base remote resource manager
			builder.RegisterType<RemoteResourceManager<int, RemoteResource>>()
					.WithParameter(ResolvedParameter.ForNamed<IRemoteResourceStorage>("RemoteResourceStorage"))
					.AsSelf()
					.Named<IRemoteResourceManager<int, RemoteResource>>("RemoteResourceManager")
					.InstancePerMatchingLifetimeScope(GameScope.Arena).ExternallyOwned();

			// Takes the same named thread context as the manager decorator. Because it is
			// ExternallyOwned, ending the arena scope does not dispose the queue; the base manager
			// is registered the same way.
			builder.RegisterType<RemoteResourceDownloadQueue<int, RemoteResource>>()
					.WithParameter(ResolvedParameter.ForNamed<ThreadWithContext>("RemoteResourceManagerSync"))
					.InstancePerMatchingLifetimeScope(GameScope.Arena).ExternallyOwned();

			// Progress reporter
			builder.RegisterType<ProgressReporter<int>>()
					.InstancePerMatchingLifetimeScope(GameScope.Arena);

			// Downloader
			builder.RegisterType<RemoteResourceDownloader<int, RemoteResource>>()
					.WithParameter(ResolvedParameter.ForNamed<IRemoteResourceStorage>("RemoteResourceStorage"))
					.InstancePerMatchingLifetimeScope(GameScope.Arena);

			// Resources provider
			if(SF.Common.RemoteResourcesMode.IsExperimental)
				builder.RegisterType<RemoteResourceProviderExperimental>()
						.AsSelf()
						.As<IRemoteResourceProvider<int, RemoteResource>>()
						.InstancePerMatchingLifetimeScope(GameScope.Arena);
			else
				builder.RegisterType<RemoteResourceProvider>()
						.AsSelf()
						.As<IRemoteResourceProvider<int, RemoteResource>>()
						.InstancePerMatchingLifetimeScope(GameScope.Arena);

			// Bundle initializer
			builder.RegisterType<RemoteResourceBundleInitializer>()
					.WithParameter(ResolvedParameter.ForNamed<IRemoteResourceStorage>("RemoteResourceStorage"))
					.AsSelf()
					.As<IRemoteResourceBundleInitializer<int, RemoteResource>>()
					.InstancePerMatchingLifetimeScope(GameScope.Arena);

			// Bundle updater
			builder.RegisterType<RemoteResourceBundleUpdater>()
					.WithParameter(ResolvedParameter.ForNamed<IRemoteResourceStorage>("RemoteResourceStorage"))
					.As<IRemoteResourceBundleUpdater<int, RemoteResource>>()
					.InstancePerMatchingLifetimeScope(GameScope.Arena);

			// Bundle repository
			builder.RegisterType<RemoteResourceBundleRepository<int, RemoteResource>>()
					.InstancePerMatchingLifetimeScope(GameScope.Arena);

			// Registered both under a typed interface and by name. The name is what the base
			// manager, the downloader, the bundle initializer, the bundle updater and the verifier
			// ask for. Resolution fails unless an IDirectory named "RemoteResourcesDirectory" can
			// also be resolved.
			builder.RegisterType<RemoteResourceStorage>()
					.WithParameter(ResolvedParameter.ForNamed<IDirectory>("RemoteResourcesDirectory"))
					.As<IRemoteResourceStorage<ResourceFileDescription>>()
					.Named<IRemoteResourceStorage>("RemoteResourceStorage")
					.InstancePerMatchingLifetimeScope(GameScope.Arena);

			// Remote resources settings
			builder.RegisterType<RemoteResourceSettings>()
					.WithParameter((pi, ctx) => pi.ParameterType == typeof(Core.Settings.IKeyValueStorage),
						(pi, ctx) => (ctx.Resolve<Core.Settings.IKeyValueStorage>(new TypedParameter(typeof(IDirectory),
							ctx.ResolveNamed<IDirectory>("RemoteResourcesSettingsDirectory")))))
					.As<IRemoteResourceSettings<int, RemoteResource>>()
					.InstancePerMatchingLifetimeScope(GameScope.Arena);

			// Resource verifier
			builder.RegisterType<RemoteResourceVerifier>()
					.WithParameter(ResolvedParameter.ForNamed<IRemoteResourceStorage>("RemoteResourceStorage"))
					.As<IRemoteResourceVerifier>()
					.InstancePerMatchingLifetimeScope(GameScope.Arena);

			// A single comparer for the whole container, shared across arena scopes.
			builder.RegisterType<BRITEVEX.Shared.Machines.Logic.VersionComparer>()
					.As<IVersionComparer<RemoteResource>>()
					.SingleInstance();
		}

		#endregion
	}
}
