/*
 * Hands the injected analytics and event-streaming services to the static log configurator when
 * the controller starts. It then completes at once with an empty result, so the init sequence can
 * move on.
 */
using SF.Common.Controllers;
using SF.Common.Controllers.Infra;
using SF.Common.EventStreaming;
using Evtero;
using BRITEVEX.Arena.Dev;
using BRITEVEX.Shared.Analytics;

namespace BRITEVEX.Arena.Init
{
    public class PostInitConfigurationController : ControllerWithResultBase
    {
        private readonly IGoogleAnalytics _googleAnalytics;
        private readonly IEventStreaming _eventStreaming;

        public PostInitConfigurationController(IGoogleAnalytics googleAnalytics,
            IEventStreaming eventStreaming)
        {
            _googleAnalytics = googleAnalytics;
            _eventStreaming = eventStreaming;
        }

        public override bool HasFastInitialization
        {
            get { return true; }
        }

        protected override void OnInitialize()
        {
        }

        protected override void OnStart()
        {
            // Both services are given to the log configurator before Complete, so anything
            // awaiting this controller's result finds logging already connected to them.
            RenvatraLogConfigurator.ProvideGoogleAnalytics(_googleAnalytics);
            RenvatraLogConfigurator.ProvideEventStreaming(_eventStreaming);

            Complete(Unit.Nothing);
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
        }
    }
}
