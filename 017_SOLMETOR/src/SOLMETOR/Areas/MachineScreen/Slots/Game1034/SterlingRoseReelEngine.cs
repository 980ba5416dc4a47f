/*
 * Adds to the classic reel engine a custom one-symbol reel move, run by a dedicated movement
 * system, and an event raised once every reel started this way has finished. A bit mask tracks the
 * reels still moving. StartCustomMove sets a reel's bit, and the system's MoveComplete callback
 * clears it.
 */
using System;
using ReelsEngine;
using ReelsEngine.ReelsSceneObjects;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.StateMachine;
using Evtero;
using Evtero.Entities;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
	internal class SterlingRoseReelEngine : ClassicReelEngine
	{
		public static readonly string CustomMoveComponent = "SterlingRoseCustomMoveComponent";

		/// <summary>
		/// Stored value of n (in n-th bit) to stop reel n
		/// </summary>
		int __customMoveReelStopMask;
		SterlingRoseCustomReelsMovementSystem _customMoveSystem;

		public event Action CustomMoveComplete;

		public SterlingRoseReelEngine(Game game, IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject, ClassicIconModel iconModel, IReelsConfig config, IIconEnumerator iconEnumerator, GameStateMachine<SpinResponseEx> gameStateMachine)
			: base(game, iconRenderObject, animIconRenderObject, iconModel, config, iconEnumerator, gameStateMachine)
		{
			__customMoveReelStopMask = 0;
		}

		protected override void CreateSystems()
		{
			base.CreateSystems();

			_customMoveSystem = new SterlingRoseCustomReelsMovementSystem(EntitiesEngine, InternalConfig);
			// Also replaces the braking calculation with a game-specific system that is given the
			// icon enumerator.
			brakingCalculationSystem = new SterlingRoseBrakingCalculationSystem(EntitiesEngine, InternalConfig, IconEnumerator);
		}

		protected override void ConfigureSystems()
		{
			base.ConfigureSystems();

			_customMoveSystem.MoveComplete += OnMoveComplete;
			_customMoveSystem.UpdateOrder = 3000;

		}

		protected override void RegisterSystems()
		{
			base.RegisterSystems();
			_customMoveSystem.Register();
		}

		protected override Engine CreateEngine(Game game, int componentCount)
		{
			// Requests room for one more component type than the base does, matching the custom
			// move component the movement system looks up.
			return base.CreateEngine(game, componentCount + 1);
		}

		public void StartCustomMove(int reel, int direction, Vector2D velocity)
		{
			// Example: starting reels 1 and 3 gives mask 0b1010, and CustomMoveComplete fires only
			// after both bits are cleared. The velocity is converted with
			// CalculateVelocityInFrames before the move starts.
			__customMoveReelStopMask |= (1 << reel);
			_customMoveSystem.StartReelMove(reel, direction, CalculateVelocityInFrames(velocity));
		}

		private void OnMoveComplete(int reel)
		{
			__customMoveReelStopMask &= ~(1 << reel);

			if (__customMoveReelStopMask == 0)
			{
				if(CustomMoveComplete != null)
					CustomMoveComplete();
			}
		}
	}
}
