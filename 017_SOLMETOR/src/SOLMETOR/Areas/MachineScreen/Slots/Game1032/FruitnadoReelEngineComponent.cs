/*
 * Builds this machine's reel engine from the icon renderers, icon model, reel config, enumerator
 * and state machine held by GameEnvironment. It records the engine in _engineList before returning
 * it.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
	public class FruitnadoReelEngineComponent : ClassicReelEngineComponent
	{
		public FruitnadoReelEngineComponent(Game game)
			: base(game)
		{
		}

		protected override ReelEngine CreateReelEngine(Game game)
		{
			FruitnadoReelEngine fruitnadoReelEngine = new FruitnadoReelEngine(game, GameEnvironment.IconRenderObject, GameEnvironment.AnimIconRenderObject, (ClassicIconModel)GameEnvironment.IconModel, GameEnvironment.ReelConfig, GameEnvironment.IconEnumerator, GameEnvironment.GameStateMachine);
			_engineList.Add(fruitnadoReelEngine);
			return fruitnadoReelEngine;
		}
	}
}
