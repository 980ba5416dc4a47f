/*
 * Adapts the classic local jackpot component to the Rio slot. It shows no welcome popup, uses a
 * shared progressive win popup chosen by screen ratio, the Rio popup type, a "disappearance" hide
 * animation and its own sharing message. The game session is kept for the player name in that
 * message.
 */
using VDS.Areas.MachineScreen.Components.Jackpots;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Machines;
using BRITEVEX.Shared.Common;
using SF.Common.Screen;
using SF.Common;
using SF.Common.Utils;
using Evtero;
using Evtero.Ext;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1050
{
    class RioSlotJackpotComponent : ClassicLocalJackpotComponent
    {
        private readonly GameSession _gameSession;

        public RioSlotJackpotComponent(GameSession gameSession, BetManager betManager, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Game game, AppEventAggregator appEventAggregator, ShareSettings shareSettings, MachinesEventAggregator machinesEventAggregator)
            : base(gameSession, betManager, gameContentProvider, screenSettings, navigator, navigationStack, game, appEventAggregator, shareSettings, machinesEventAggregator)
        {
            this._gameSession = gameSession;
        }

        protected override Evtero.Scene.V2.SceneObject CreateJackpotWelcomePopupSceneObject()
        {
            // Returning null means no welcome popup scene object is created.
            return null;
        }

        protected override string JackpotWinPopupHideAnimation
        {
            get { return "disappearance"; }
        }

        protected override SOLMETOR.Areas.MachineScreen.SelfProgressiveJackpot.LocalJackpotPopup CreateJackpotPopup(Evtero.Scene.V2.SceneObject popupContext, int jackpotNumber)
        {
            // The number is set in the initializer, so the popup posts its mode state as soon as
            // it is built.
            return new RioSloLocalJackpotPopup(popupContext) { JackpotNumber = jackpotNumber };
        }

        protected override Evtero.Scene.V2.SceneObject CreateJackpotWinPopupSceneObject()
        {
            var rootContentManager = ResourceHierarchyHolder.Map["common/popups"];
            // The file name is "sceneProgressiveWinPopup", then the aspect string of the current
            // screen ratio, then ".object", loaded from the common popups content.
            var context = rootContentManager.Load<Evtero.Scene.V2.SceneObject>("sceneProgressiveWinPopup" + ScreenController.ScreenRatio.AsAspectString() + ".object");
            context.Initialize();
            return context;
        }

        /// <summary>
        /// Wraps a jackpot sharing record with prize, game id, player text and title in a
        /// gift-sharing event and dispatches it as a bubbling event.
        /// </summary>
        protected override void JackpotSharingEvent(double jackpotPrize)
        {
            var info = string.Format("{0} just won the RIO JACKPOT!", _gameSession.PlayerName);
            var title = "Head Downtown & say hello to lady luck!";

            DispatchBubblingEvent(new Areas.MachineScreen.UnlockGame.BubblingEvent(new BRITEVEX.Machines.Controllers.Events.GiftSharingEvent(new BRITEVEX.Shared.Gifts.Model.Sharings.JackpotSharing(jackpotPrize, GameId, info, title))));
        }
    }

}
