/*
 * Extends the classic reel engine with this machine's acceleration, braking-calculation, braking
 * and after-braking systems, and adds a shaking system that runs after braking. Its public methods
 * forward animation requests to those systems. Each call does nothing if the matching system is
 * not the Fruitnado type.
 */
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Slots.Game1032.Systems;
using Evtero;
using Evtero.Components;
using Evtero.Entities;
using ReelsEngine;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.ReelsSceneObjects;
using BRITEVEX.Machines.Networking.Model;
using System.Collections.Generic;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
	public class FruitnadoReelEngine : ClassicReelEngine
	{
		private AfterBrakingShakingSystem afterBrakingShakingSystem;

		public FruitnadoReelEngine(Game game, IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject, ClassicIconModel iconModel, IReelsConfig config, IIconEnumerator iconEnumerator, GameStateMachine<SpinResponseEx> gameStateMachine)
			: base(game, iconRenderObject, animIconRenderObject, iconModel, config, iconEnumerator, gameStateMachine)
		{
		}

		public void AddShakingAfterReelsStop()
		{
			(brakingCalculationSystem as FruitnadoBrakingCalculationSystem)?.AddShaking();
		}

		public void ResetBlur(int reelIndex)
		{
			(brakingSystem as FruitnadoBrakingSystem)?.ResetBlur(reelIndex);
		}

		public void SetStartBrakingVelocityMultiplier(Dictionary<int, float> value)
		{
			(brakingSystem as FruitnadoBrakingSystem)?.SetStartBrakingVelocityMultiplier(value);
		}

		protected override Engine CreateEngine(Game game, int componentCount)
		{
			// A fixed 30 is passed in place of componentCount.
			return new Engine(game, 30);
		}

		protected override void CreateSystems()
		{
			// The base creates its systems first, and then four of them are replaced. The
			// forwarding methods above depend on these replacements for their casts to succeed.
			base.CreateSystems();
			accelerationSystem = new FruitnadoAccelerationSystem(base.EntitiesEngine, base.InternalConfig);
			brakingCalculationSystem = new FruitnadoBrakingCalculationSystem(base.EntitiesEngine, base.InternalConfig, base.IconEnumerator);
			brakingSystem = new FruitnadoBrakingSystem(base.EntitiesEngine, base.InternalConfig);
			afterBrakingSystem = new FruitnadoAfterBrakingSystem(base.EntitiesEngine, base.InternalConfig, base.IconEnumerator, base.EntityCache);
			// This extra system is not a base field, so it is also registered and ordered in the
			// two overrides below.
			afterBrakingShakingSystem = new AfterBrakingShakingSystem(base.EntitiesEngine);
		}

		protected override void RegisterSystems()
		{
			base.RegisterSystems();
			afterBrakingShakingSystem.Register();
		}

		protected override void ConfigureSystems()
		{
			base.ConfigureSystems();
			// The shaking system's UpdateOrder is set to 15000.
			afterBrakingShakingSystem.UpdateOrder = 15000;
		}
	}
}
