/*
 * Opens the rewards widget from a controller, pushing true to ShowingTRS before it starts and
 * false when it finishes. It first waits ten frame pulses, then switches to the game's context.
 * After that it shows a maintenance popup if the loyalty or TRS service reports maintenance, and
 * otherwise hands off to OpenOneRewardWidgetCommand. Cancellation during the wait or the display
 * is caught, so the closing false is still pushed in those cases.
 */
using System;
using System.Threading.Tasks;
using Core;
using Evtero;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.TotalRewardsSocial;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using UI.Common;
using XLog;

namespace SOLMETOR.Areas.Trs
{
    public class OpenTrsWidgetCommand : CommandBase
    {
        private static Logger Log = LogManager.Default.GetLogger("OpenTrsWidgetCommand");

        private readonly UIFactory _uiFactory;
        private readonly LoyaltyService _loyaltyService;
        private readonly TrsService _trsService;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly OpenOneRewardWidgetCommand _openOneRewardWidgetCommand;

        public OpenTrsWidgetCommand(UIFactory uiFactory,
                                    LoyaltyService loyaltyService,
                                    TrsService trsService,
                                    BRITEVEX.Shared.CommandFactory commandFactory,
                                    AppEventAggregator appEventAggregator)
        {
            _uiFactory = uiFactory;
            _loyaltyService = loyaltyService;
            _trsService = trsService;
            _appEventAggregator = appEventAggregator;
            // The delegate command is resolved once here and reused by every Execute call.
            _openOneRewardWidgetCommand = commandFactory.Get<OpenOneRewardWidgetCommand>();
        }

        public async Task Execute(ControllerBase controller, string uri = "", IViewContext context = null)
        {
            _appEventAggregator.ShowingTRS.OnNext(true);

            // A context passed in explicitly takes precedence over the controller's own view
            // context.
            var viewContext = context ?? controller.ViewContext;
            var stopToken = controller.StopToken;

            // Wait 10 frames for a valid SceneObject
            try
            {
                // If this wait or the context switch is cancelled, the exception is swallowed and
                // the IsCancellationRequested check below skips the display entirely.
                await GameTimer.Wait(10, viewContext.View.FramePulse, stopToken);

                // Switch to main thread
                await SwitchContext.To(viewContext.View.Game);
            }
            catch (OperationCanceledException) { }

            if (!stopToken.IsCancellationRequested)
            {
                try
                {
                    if (_loyaltyService.IsMaintenance || _trsService.IsMaintenance)
                    {
                        var underMaitenance = _uiFactory.CreateAndInitialize<UnderMaitenance>();
                        var popup = new PopupContract<Unit>(underMaitenance);
                        // Pressing OK closes the popup with Unit.Nothing, which completes the Show
                        // await below so the popup can then be disposed.
                        underMaitenance.OkCommand = () => popup.DoClose(Unit.Nothing);
                        await viewContext.Show(popup, stopToken);
                        popup.Dispose();
                    }
                    else
                    {
                        await _openOneRewardWidgetCommand.Execute(controller, viewContext, uri);
                    }
                }
                catch (OperationCanceledException e)
                {
                    // Cancellation while the popup or widget is showing is logged rather than
                    // rethrown, so ShowingTRS still returns to false.
                    Log.Error("Operation cancelled {0}", e);
                }
            }
            _appEventAggregator.ShowingTRS.OnNext(false);
        }
    }

}
