/*
 * Adjusts the RapidFire jackpot component for game 1041 by changing how two popups fade out. Both
 * behaviours wait for a hide animation on the popup's "Mode" child before the popup is treated as
 * hidden. Everything else about showing and awarding jackpots comes from the base class.
 */
using SOLMETOR.Slots;
using SOLMETOR.Areas.MachineScreen.Slots.Game1028;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using Core;
using SF.Common;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Machines.Networking.API;
using VDS.Areas.MachineScreen;
using SF.Common.Controllers.Infra;
using BRITEVEX.Machines.Networking.Providers;
using IContentManager = Evtero.Content.IContentManager;
using System.Runtime.CompilerServices;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1041
{
    public class MidNightJackpotJackpotComponent : RapidFireJackpotJackpotComponent
    {
        public MidNightJackpotJackpotComponent(GameSession gameSession, BetManager betManager, MachinesEventAggregator machinesEventAggregator, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Evtero.Game game, AppEventAggregator appEventAggregator, ShareSettings shareSettings) : base(gameSession, betManager, machinesEventAggregator, gameContentProvider, screenSettings, navigator, navigationStack, game, appEventAggregator, shareSettings)
        {
        }

        /// <summary>
        /// isUsualHideAnimation chooses between the base class's standard welcome hide animation
        /// and "bet_level2_hide". popupContext is not used.
        /// </summary>
        protected override IShowingBehavior CreateWelcomePopupBehavior(SceneObject popupContext, SceneObject popup,
            bool isUsualHideAnimation)
        {
            return new GenericShowingBehaviorWithFadeOutTask
            {
                FadeOutTask = () =>
                {
                    var hideAnimation = isUsualHideAnimation ? JackpotWelcomePopupHideAnimation : "bet_level2_hide";

                    // This wait is given the component's StopToken, so stopping the component can
                    // end it early.
                    return popup.FindById<SceneObject>("Mode").WaitForAnimationComplete(hideAnimation,
                        StopToken);
                }
            };
        }

        protected override IShowingBehavior CreateJackpotWinPopupBehavior(SceneObject popupContext, SceneObject popup)
        {
            return new GenericShowingBehaviorWithFadeOutTask
            {
                FadeOutTask = () =>
                {
                    // Unlike the welcome popup, this wait is called without a stop token.
                    return popup.FindById<SceneObject>("Mode").WaitForAnimationComplete(JackpotWinPopupHideAnimation);
                }
            };
        }
    }
}
