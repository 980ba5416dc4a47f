/*
 * Provides a WildWildWins reel engine and a component that creates it in place of the classic
 * engine. The engine's one addition lets the respin reel be reported as accelerated without being
 * started. WildWildWinsActionPlanBuilder.AccelerationReel calls StartStopReel for the held reel
 * during a respin.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using ReelsEngine;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.ReelsSceneObjects;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1024
{
    class WildWildWinsReelEngine : ClassicReelEngine
    {
        #region Constructors
        public WildWildWinsReelEngine(Game game, IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject, ClassicIconModel iconModel, IReelsConfig config, IIconEnumerator iconEnumerator, GameStateMachine<SpinResponseEx> gameStateMachine)
            : base(game, iconRenderObject, animIconRenderObject, iconModel, config, iconEnumerator, gameStateMachine)
        {
        }
        #endregion
        public void StartStopReel(int i)
        {
            // Calls OnReelAccelerated directly, without starting reel i.
            OnReelAccelerated(i);
        }
    }
    class WildWildWinsReelEngineComponent : ClassicReelEngineComponent
    {
        #region Constructors

        public WildWildWinsReelEngineComponent(Game game)
            : base(game)
        {
        }

        #endregion Constructors

        #region Protected methods

        protected override ReelEngine CreateReelEngine(Game game)
        {
            // The icon model is cast to ClassicIconModel, which throws if GameEnvironment holds
            // another kind; the engine is added to _engineList before it is returned.
            var result = new WildWildWinsReelEngine(game, GameEnvironment.IconRenderObject, GameEnvironment.AnimIconRenderObject, (ClassicIconModel)GameEnvironment.IconModel, GameEnvironment.ReelConfig, GameEnvironment.IconEnumerator, GameEnvironment.GameStateMachine);
            _engineList.Add(result);
            return result;
        }

        #endregion Protected methods
    }
}
