/*
 * Hooks the respin sequence into the transition from regular spin to idle. On initialize, and
 * before base initialization, it registers an animation built lazily from each spin response,
 * passing 5 and Sequence as its ordering. For a response with respins, the animation sets the
 * banner to a respin state, plays the builder's respin action, resets the banner and zeroes the
 * response's RespinCount. For other responses it is an empty action.
 */
using System;
using Evtero;
using SOLMETOR.Core.Extensions;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Machines.Networking.Model;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Areas.Machine.Info;
using ReelsEngine;
using ReelsEngine.ReelsSceneObjects;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using SOLMETOR.Areas.Machine.Components;
using Evtero.Ext;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine.BaseGame.StateMachine.Transitions;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    internal class WildWildRespinRegularSpinAnimationComponent : RegularSpinAnimationComponent
    {
        public WildWildRespinRegularSpinAnimationComponent(
            MachinesEventAggregator eventAggregator,
            BetManager betManager) : base(eventAggregator, betManager) 
        { }

        protected override void OnInitialize()
        {
            GameStateMachine<SpinResponseEx> gameStateMachine = GameEnvironment.GameStateMachine;
            WildWildRespinActionPlanBuilder apb = GameEnvironment.GetActionPlanBuilder<WildWildRespinActionPlanBuilder>();

            // The builder is fetched once here and captured, so it must already exist when this
            // component initializes.
            gameStateMachine.RegularSpinToIdle.SetLazyAnimationInOrder(response => CreateRespinLineAnimation(apb, response,
                                                                        GetRegularSoundModel), 5, ActionOrderType.Sequence);

            base.OnInitialize();
        }

        private AbstractIntervalAction CreateRespinLineAnimation(WildWildRespinActionPlanBuilder apb, SpinResponseEx response, 
                                                                 Func<IReelSoundModel> soundModelFactory)
        {
            AbstractIntervalAction intervalAction = new EmptyIntervalAction();
            // Example: RespinCount 2 posts st_3 to the banner, then later st_0.
            if (response.RespinCount > 0)
            {
                SceneObject banner = GameEnvironment.RootScene.FindById<SceneObject>("Banner");

                // RespinCount is zeroed only after the banner reset, so any code that reads this
                // response afterwards sees no pending respins.
                intervalAction =
                    new SequenceInterval(
                        new FuncIntervalAction(() => banner.PostStateMachineEvent("st_" + (response.RespinCount + 1)), true),
                        apb.BuildRespinAction(response.WinLines, response.ViewReels, response.RespinCount,
                                                soundModelFactory(), GetRegularSpinConfig(), GameEnvironment.GameConfig.AnticipationConfig),
                        new FuncIntervalAction(() => banner.PostStateMachineEvent("st_0"), true),
                        new FuncIntervalAction(() => response.RespinCount = 0, true)
                    );
            }
            return intervalAction;
        }
    }
}
