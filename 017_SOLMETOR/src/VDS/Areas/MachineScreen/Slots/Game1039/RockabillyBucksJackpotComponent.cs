/*
 * Jackpot component for Rockabilly Bucks that ties the jackpot display to the game state machine,
 * the bet and the Disco Daze action-plan builder. On initialize it fixes JackpotType at 2, hooks
 * the stop-to-bonus and make-request states, and weakly subscribes to new jackpot values. OnStop
 * unhooks the two state handlers, but the subscription is released only in OnDispose. Bet changes
 * and jackpot initialization both push per-jackpot enable states to the prize fields in the scene,
 * and the welcome popup is suppressed.
 */
using System;
using System.Threading.Tasks;
using Evtero;
using Evtero.Ext;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Screen;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using Bet = BRITEVEX.Machines.Bet;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using BonusJackpotComponent = VDS.Areas.MachineScreen.Components.Jackpots.BonusJackpotComponent;

namespace VDS.Areas.MachineScreen.Slots.Game1039
{
    class RockabillyBucksJackpotComponent : BonusJackpotComponent
    {
        private IDisposable _machinesEventAggregatorSubscriber;
        private readonly BetManager _betManager;
        private readonly MachinesEventAggregator _machinesEventAggregator;
        private const string JackpotPrizesFieldsName = "JackpotPrizes";
        private const string JackpotEnable = "enable_{0}";

        protected override string JackpotWinPopupHideAnimation
        {
            // State name the base uses for the win popup's hide animation.
            get { return "disappearance"; }
        }

        public RockabillyBucksJackpotComponent(GameSession gameSession, BetManager betManager, IGameContentProvider gameContentProvider, 
            ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Game game, 
            AppEventAggregator appEventAggregator, ShareSettings shareSettings,
            MachinesEventAggregator machinesEventAggregator)
            : base(gameSession, betManager, gameContentProvider, screenSettings, navigator, navigationStack,  game,
                appEventAggregator, shareSettings, machinesEventAggregator)
        {
            _betManager = betManager;
            _machinesEventAggregator = machinesEventAggregator;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            JackpotType = 2;
            var gameStateMachine = GameEnvironment.GameStateMachine;
            gameStateMachine.StopToBonus.Triggered += StopToBonusTriggered;
            gameStateMachine.MakeRequest.Entering += OnMakeRequestEntering;
            _machinesEventAggregatorSubscriber = _machinesEventAggregator.NewJackpotValueSubject
                .WeakSubscribe<RockabillyBucksJackpotComponent, SpinResponseEx>(this, (component, resp) =>
                {
                    // Re-applies the current bet by its id, passing false as the second argument,
                    // whenever a new jackpot value arrives; the response itself is not read.
                    _betManager.SetBet(_betManager.CurrentBet.Id, false);
                });
        }

        private void OnMakeRequestEntering()
        {
            // Runs each time the make-request state is entered, so the builder carries JackpotType
            // as its bonus type for every request.
            GameEnvironment.GetActionPlanBuilder<Game1040.DiscoDazeActionPlanBuilder>().BonusType = JackpotType;
        }

        private void StopToBonusTriggered(Evtero.Events.Event obj)
        {
            foreach (var jackpotPrizeObject in JackpotObjects.Values)
            {
                // Stops any running jackpot animation on every jackpot object as soon as the reels
                // stop into a bonus.
                jackpotPrizeObject.InterruptAnimator();
            }
        }

        protected override void OnStop()
        {
            var gameStateMachine = GameEnvironment.GameStateMachine;
            gameStateMachine.StopToBonus.Triggered -= StopToBonusTriggered;
            gameStateMachine.MakeRequest.Entering -= OnMakeRequestEntering;
            base.OnStop();
        }

        protected override void OnBetChanged(Bet newBet)
        {
            base.OnBetChanged(newBet);
            foreach (var jackpotPrizeObject in JackpotObjects.Values)
            {
                // Looks the prize fields up by id on each pass and posts one event per jackpot
                // object; for example, an icon count of 5 posts enable_5.
                GameEnvironment.RootScene.FindById<Evtero.Scene.V2.SceneObject>(JackpotPrizesFieldsName)
                    .PostStateMachineEvent(string.Format(JackpotEnable,
                        jackpotPrizeObject.JackpotInfo.iconCount));
            }
        }

        protected override void OnDispose()
        {
            _machinesEventAggregatorSubscriber.Dispose();
            base.OnDispose();
        }

        protected override void JackpotInitialize(SpinResponseEx curResponse)
        {
            base.JackpotInitialize(curResponse);
            // Applies the same enable events for the current bet right after base initialization,
            // so they do not wait for a bet change.
            OnBetChanged(_betManager.CurrentBet);
        }

        protected override Task ShowJackpotWelcomePopup()
        {
            // This game shows no welcome popup; an already completed task lets callers that await
            // it continue at once.
            return TaskUtils.CompletedTask;
        }

        protected override SOLMETOR.Areas.MachineScreen.SelfProgressiveJackpot.LocalJackpotPopup CreateJackpotPopup(Evtero.Scene.V2.SceneObject popupContext, int jackpotNumber)
        {
            // The popup's JackpotNumber setter posts the minor or major state, so setting it here
            // picks the popup's mode.
            return new RockabillyBucksLocalJackpotPopup(popupContext)
            {
                JackpotNumber = jackpotNumber
            };
        }

        protected override Evtero.Scene.V2.SceneObject CreateJackpotWinPopupSceneObject()
        {
            var sceneObject =
                ResourceHierarchyHolder
                    .Map["common/popups"]
                    .Load<Evtero.Scene.V2.SceneObject>(
                        string.Format("sceneWin{0}.object", ScreenController.ScreenRatio.AsAspectString()));
            // The scene object is loaded from the common popups resources, with the screen's
            // aspect string in its file name. It is initialized before the base receives it.
            sceneObject.Initialize();
            return sceneObject;
        }
    }
}
