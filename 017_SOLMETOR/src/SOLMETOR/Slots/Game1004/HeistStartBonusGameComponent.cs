/*
 * Starts the Game 1004 bonus game by overriding only how the show task is built. All dependencies
 * go to the base StartBonusGameComponent. The controller factory and the loading overlay factory
 * are also kept, for CreateShowTask. That method creates and adds a BonusGame1004Controller
 * through CreateAndAddController. It configures the controller from the base component's state and
 * returns a task yielding OperationResult<double>.
 */
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components;
using Core;
using SF.Common;
using SF.Common.Controllers.Infra;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Slots.Game1004
{
#pragma warning disable 1591
    class HeistStartBonusGameComponent : StartBonusGameComponent
    {
        private readonly ControllerFactory _controllerContext;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public HeistStartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory, 
            IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory, MachineTable machineTable, MachinesEventAggregator eventAggregator, 
            AppEventAggregator appEventAggregator, BetManager betManager) : 
            base(controllerContext, uiFactory, loadingOverlayFactory, gameApi, executionStrategies, commandFactory, machineTable, eventAggregator, appEventAggregator, betManager)
        {
            // These two fields hold the same instances passed to base, because CreateShowTask
            // needs them here.
            _controllerContext = controllerContext;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        protected override Task<OperationResult<double>> CreateShowTask()
        {
            // The configuration callback copies GameId, IsRestore, Canvas and ViewContext from the
            // base component onto the new controller. The double type argument matches the
            // OperationResult<double> this method returns.
            return this.CreateAndAddController<BonusGame1004Controller, double>(_controllerContext, _loadingOverlayFactory, c =>
                                                                                                                        {
                                                                                                                            c.GameId = GameId;
                                                                                                                            c.IsRestored = IsRestore;
                                                                                                                            c.SetCanvas(Canvas);
                                                                                                                            c.SetViewContext(ViewContext);
                                                                                                                            // Sounds come from GameEnvironment, not from a
                                                                                                                            // constructor argument.
                                                                                                                            c.Sounds = GameEnvironment.Sounds;

                                                                                                                        });
        }
    }
#pragma warning restore 1591

}
