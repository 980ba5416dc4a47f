/*
 * Runs the app's startup sequence as a controller. OnInitialize creates the view context. OnStart
 * increments the launch counter, then creates four configuration controllers one after another and
 * completes with a SplashResult once the last finishes. Each child is awaited before the next is
 * created, so stage, post-init, remote resources and remote assets configuration run in that
 * order.
 */
using System;
using Evtero;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Assets;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Machines;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Arena.Init
{
    public class InitializeController : ControllerWithResultBase<InitializeController.SplashResult>
    {
        public class SplashResult : ControllerResultBase
        {
            public SplashResult(ControllerBase controller) : base(controller)
            {
            }
        }
        private readonly AppSettings _appSettings;
        private readonly ControllerFactory _controllerContext;
        private readonly SF.Common.UI.ViewContext.ViewContext.Factory _viewContextFactory;

        public InitializeController(AppSettings appSettings, ControllerFactory controllerContext,
            SF.Common.UI.ViewContext.ViewContext.Factory viewContextFactory)
        {
            _appSettings = appSettings;
            _controllerContext = controllerContext;
            _viewContextFactory = viewContextFactory;
        }

        public override bool HasFastInitialization => true;

        protected override void OnInitialize()
        {
            // OnDispose disposes this context, which relies on OnInitialize having run first.
            ViewContext = _viewContextFactory(Canvas, string.Empty);
        }

        protected override async void OnStart()
        {
            // Counted before any child controller runs, so a launch is counted even if startup
            // stops partway.
            _appSettings.LaunchCount.Value++;

            await this.CreateAndAddController<StageConfigurationController, Unit>(_controllerContext, null, null, null, null, true);
            await this.CreateAndAddController<PostInitConfigurationController, Unit>(_controllerContext, null, null, null, null, true);
            await this.CreateAndAddController<RemoteResourcesConfigurationController, Unit>(
                _controllerContext, null, null, null, null, true);
            await this.CreateAndAddController<RemoteAssetsConfigurationController, Unit>(_controllerContext, null, null, null, null, true);
                       
             // Completion is signalled only after all four awaits have returned.
             Complete(new SplashResult(this));
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            ViewContext.Dispose();
        }
    }
}
