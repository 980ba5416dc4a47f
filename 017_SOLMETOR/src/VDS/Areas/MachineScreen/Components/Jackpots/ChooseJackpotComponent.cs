/*
 * Shows jackpot popups in a dedicated view context named "Jackpot" while the machine info panel
 * stays hidden and locked. The override first hides and locks the panel. It then awaits the popup
 * inside a view context built on the component's Canvas and the navigation stack, and disposes
 * that context. When the popup was cancelled it drops the last navigation entry, and finally it
 * unlocks the panel.
 */
using System.Runtime.CompilerServices;
using SOLMETOR.Areas.Machine.Components;
using Evtero;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using BRITEVEX.Machines;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using Core;
using ShareSettings = BRITEVEX.Shared.Settings.ShareSettings;

namespace VDS.Areas.MachineScreen.Components.Jackpots
{
    public class ChooseJackpotComponent : ClassicLocalJackpotComponent
    {
        /// <summary>
        /// Kept from constructor arguments that are also passed to the base, because the popup
        /// override below needs them.
        /// </summary>
        private readonly NavigationStack _navigationStack;
        private readonly MachinesEventAggregator _machinesEventAggregator;

        public ChooseJackpotComponent(GameSession gameSession, BetManager betManager,
            IGameContentProvider gameContentProvider,
            ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Game game,
            AppEventAggregator appEventAggregator, ShareSettings shareSettings, MachinesEventAggregator machinesEventAggregator)
            : base(gameSession, betManager, gameContentProvider, screenSettings, navigator, navigationStack, game, appEventAggregator, shareSettings, machinesEventAggregator)
        {
            _navigationStack = navigationStack;
            _machinesEventAggregator = machinesEventAggregator;
        }

        protected override async System.Threading.Tasks.Task ShowPopupOnGameViewContext<T>(Popup<T> popup, System.Threading.CancellationToken token, IShowingBehavior behavior)
        {
            _machinesEventAggregator.HideInfoPanel.OnNext(Unit.Nothing);
            _machinesEventAggregator.LockInfoPanel.OnNext(true);
            OperationResult<T> result;
            using (var vc = new SF.Common.UI.ViewContext.ViewContext(Canvas, _navigationStack, "Jackpot"))
            {
                result = await vc.Show(popup, token, behavior);
            }
            // The view context has already been disposed at this point; a cancelled result also
            // removes the last entry from the navigation stack.
            if (result.IsCancelled)
            {
                _navigationStack.CancelLast();
            }
            _machinesEventAggregator.LockInfoPanel.OnNext(false);
        }
    }
}
