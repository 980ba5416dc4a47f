/*
 * Runs as a startup step that, when the resource manager is set to download from the server,
 * initializes the remote assets provider under retry-with-popup strategies and then hands every
 * remote package to the remote resource manager. Completion with Unit.Nothing is signalled at the
 * end of OnStart in every path, whether or not anything was fetched and whether or not the
 * controller is still alive.
 */
using System;
using System.Linq;

using Core;

using Evtero;
using Evtero.Scene.V2;

using RemoteResources;

using SF.Common.Controllers.Infra;
using SF.Common.UI;
using Core.Utils;

using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Assets.Logic;
using BRITEVEX.Shared.Assets.Model;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.UI;

namespace BRITEVEX.Shared.Assets
{
    public class RemoteAssetsConfigurationController : ControllerWithResultBase
    {
        private readonly SF.Common.Resources.ResourceManager _resourceManager;
        private readonly RenvatraAnalytics _analytics;
        private readonly IErrorsUIFactory _errorsUIFactory;
        private readonly IGenericPopupControllerUIFactory _genericPopupControllerUIFactory;
        private readonly RemoteAssetsProvider _provider;
        private readonly IRemoteResourceManager<string, RemoteAssetsPackage> _manager;
        private readonly ExecutionStrategies _strategies;
        private readonly UIFactory _uiFactory;

        public RemoteAssetsConfigurationController(RemoteAssetsProvider provider, RemoteAssetsManager manager, ExecutionStrategies strategies, UIFactory uiFactory, SF.Common.Resources.IResourceManager resourceManager, RenvatraAnalytics analytics, IErrorsUIFactory errorsUIFactory, IGenericPopupControllerUIFactory genericPopupControllerUIFactory, RemoteResourceDownloaderSettings downloaderSettings)
        {
            _provider = provider;
            _manager = manager;
            _strategies = strategies;
            _uiFactory = uiFactory;
            // The as cast yields null for any other IResourceManager implementation, and OnStart
            // reads DownloadFromServer from this field without a check, so the injected instance
            // has to be a ResourceManager.
            _resourceManager = resourceManager as SF.Common.Resources.ResourceManager;
            _analytics = analytics;
            _errorsUIFactory = errorsUIFactory;
            _genericPopupControllerUIFactory = genericPopupControllerUIFactory;

            // This mutates the shared downloader settings object, so the flag stays off for every
            // other holder of the same instance too.
            downloaderSettings.ThrowOnResourceVerifyError = false;
        }

        public override bool HasFastInitialization { get { return true; } }

        protected override void OnInitialize() { }

        protected override async void OnStart()
        {
            if (_resourceManager.DownloadFromServer)
            {
                // Each With wraps the provider initialization in a strategy keyed on one exception
                // type, RemoteResourceException or NetworkException. Both use the connection-lost
                // popup and StopToken, and only the NetworkException one also gets
                // HandleReconnection.
                await Exec.AsyncBlock(async () =>
                {
                    await _provider.Initialize();
                })
                    .With(func => _strategies.RetryWithPopupOn<RemoteResourceException>(func, ViewContext, GenericErrorPopup, StopToken))
                    .With(func => _strategies.RetryWithPopupOn<NetworkException>(func, ViewContext, GenericErrorPopup, StopToken, HandleReconnection))
                    .Build();

                // The awaited block can span retries and popups, so the controller may have been
                // stopped by then. In that case no bundles are registered, but Complete still
                // runs.
                if (IsControllerAlive)
                {
                    var packages = _provider.GetRemotePackages();
                    
                    // Each package becomes its own single-resource bundle keyed by its BundleId,
                    // so packages with ids a and b give two bundles, a and b, each holding one
                    // package.
                    var bundles = packages
                        .Select(a => new RemoteResourceBundle<string, RemoteAssetsPackage>
                        {
                            Id = a.BundleId,
                            Resources = { a }
                        })
                        .ToArray();

                    var packageIds = packages.Select(a => a.BundleId).ToArray();

                    // The id list names every bundle just built, and the third argument is an
                    // empty string array.
                    _manager.Run(bundles, packageIds, new string[] { });
                }
            }

            Complete(Unit.Nothing);
        }

        private Popup<Unit> GenericErrorPopup()
        {
            return _errorsUIFactory.CreateConnectionLostPopup();
        }

        /// <summary>
        /// This always returns true, for any NetworkException.
        /// </summary>
        private bool HandleReconnection(NetworkException e)
        {
            return true;
        }

        protected override void OnStop()
        {
            
        }

        protected override void OnDispose() { }
    }
}
