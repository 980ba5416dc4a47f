/*
 * Creates the game-specific reel engine from the game environment's render objects, icon model,
 * reel configuration, icon enumerator and state machine, and records it in the inherited engine
 * list.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Machines.Networking.Model;
using Evtero;
using SOLMETOR.Areas.Machine.Reels;


namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
	internal class SterlingRoseReelEngineComponent : ClassicReelEngineComponent
	{
		public SterlingRoseReelEngineComponent(Game game) : base(game)
		{
		}

		protected override ReelEngine CreateReelEngine(Game game)
		{
            // The cast throws InvalidCastException if the environment's icon model is not a
            // ClassicIconModel.
            var engine = new SterlingRoseReelEngine(
                game,
                GameEnvironment.IconRenderObject,
                GameEnvironment.AnimIconRenderObject,
                (ClassicIconModel) GameEnvironment.IconModel,
                GameEnvironment.ReelConfig,
                GameEnvironment.IconEnumerator,
                GameEnvironment.GameStateMachine
                );

			_engineList.Add(engine);
			return engine;
		}
	}
}
