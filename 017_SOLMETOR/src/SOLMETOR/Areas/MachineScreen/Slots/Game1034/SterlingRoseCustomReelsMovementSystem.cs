/*
 * Moves the symbols of one reel along a sine-shaped velocity profile, scaled so the reel travels
 * one symbol height, and reports when that whole reel has finished. StartReelMove attaches a
 * velocity interpolation to each positioned entity of the chosen reel, which puts the entity into
 * the move filter that Update walks each frame. Update adds each step's interpolated velocity to
 * the entity's position. When an interpolation ends, its component is removed and a per-reel
 * counter grows, and MoveComplete fires once that counter equals the configured line count.
 */
using System;
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine;
using ReelsEngine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1027;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
	class SterlingRoseCustomReelsMovementSystem : AbstractSystem
	{
		private const float INTEGRATION_PRECISION = 0.0001f;

		readonly Index _reelIndex;
		readonly Index _positionIndex;
		readonly Index _customMoveIndex;

		readonly IArrayHolder<Entity> _entities;
		readonly IArrayHolder<Entity> _moveEntities;
		private InternalReelsConfig _config;
		private IntegrationHelper _integrationHelper;
		/// <summary>
		/// Per-reel count of entities that have finished the current move. It is compared against
		/// LineCount and reset for every reel at each StartReelMove.
		/// </summary>
		private readonly int[] _moveStopedLinesCount;

		public event Action<int> MoveComplete;

		public SterlingRoseCustomReelsMovementSystem(Engine engine, InternalReelsConfig config) : base(engine)
		{
			_config = config;
			_integrationHelper = new IntegrationHelper();
			_moveStopedLinesCount = new int[config.ReelCount];

			_reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
			_positionIndex = engine.GetComponentIndex(ComponentNames.Position);
			_customMoveIndex = engine.GetComponentIndex(SterlingRoseReelEngine.CustomMoveComponent);

			var filter = engine.GetFilterByIndex(_positionIndex);
			var filterMove = engine.GetFilterByIndex(_positionIndex, _customMoveIndex);
			_entities = engine.GetEntities(filter);
			_moveEntities = engine.GetEntities(filterMove);
		}


		public void StartReelMove(int moveReel, int direction, Vector2D velocity)
		{
			for (int i = 0; i < _config.ReelCount; i++)
			{
				_moveStopedLinesCount[i] = 0;
			}

			Func<Vector2D, Vector2D, float, Vector2D> func;

			if (direction < 0)
			{
				func = MoveMinus;
			}
			else
			{
				func = MovePlus;
			}

			foreach (var e in _entities.Array)
			{
				if (e.Get<int>(_reelIndex) == moveReel)
				{
					var interpolation = GenerateInterpolation(func, 1, velocity);
					e.AddComponent(SterlingRoseReelEngine.CustomMoveComponent, interpolation);
				}
			}
		}

		public override void Update(GameTime time)
		{
			foreach (var e in _moveEntities.Array)
			{
				var move = e.Get<VelocityInterpolation>(_customMoveIndex);
				var reel = e.Get<int>(_reelIndex);

				if (!move.IsDone)
				{
					move.Step(1);
					var pos = e.Get<Vector2D>(_positionIndex);

					pos.X += move.Value.X;
					pos.Y += move.Value.Y;

					e.Set(_positionIndex, pos);
				}
				else
				{
					e.RemoveComponent(SterlingRoseReelEngine.CustomMoveComponent);
					int stop = ++_moveStopedLinesCount[reel];

					if (stop == _config.LineCount)
					{
						if (MoveComplete != null)
							MoveComplete(reel);
					}
				}
			}
		}

		/// <summary>
		/// Finds a scale k so the integrated profile covers SymbolSize.Y times ampliture at the
		/// given speed. Here s is that distance expressed in steps of abs(speed.Y). A first
		/// integration at fine precision estimates k, and a second pass with step 1/k refines it.
		/// Example: symbol height 100, ampliture 1 and speed.Y 20 give s = 5; if the integral comes
		/// out 0.5, then k = 10.
		/// </summary>
		public VelocityInterpolation GenerateInterpolation(Func<Vector2D, Vector2D, float, Vector2D> func, float ampliture, Vector2D speed)
		{
			var interpolation = new VelocityInterpolation().WithParameters(1, Vector2D.One, Vector2D.Zero, func)
				.WithTimeFunction(_config.GetStopTimeFunction(0));

			float fullTime = _integrationHelper.Integrate(interpolation, INTEGRATION_PRECISION);

			float s = new Vector2D(0, _config.SymbolSize.Y * ampliture).Y/Math.Abs(speed.Y);
			float k = s / fullTime;

			interpolation = new VelocityInterpolation().WithParameters(1, Vector2D.One, Vector2D.Zero, func)
				.WithTimeFunction(_config.GetStopTimeFunction(0));

			fullTime = _integrationHelper.Integrate(interpolation, 1/k);

			k = s / fullTime;

			return new VelocityInterpolation().WithParameters(k, new Vector2D(0, speed.Y), Vector2D.Zero, func)
							   .WithTimeFunction(_config.GetStopTimeFunction(0));
		}

		/// <summary>
		/// With period 1 the factor sin(t·π) rises from 0 at t = 0 to 1 at t = 0.5 and falls back
		/// to 0 at t = 1, so the velocity starts and ends at zero. The sign argument flips the
		/// direction.
		/// </summary>
		public Vector2D Move(Vector2D v1, Vector2D v2, float t, int period, int sign)
		{
			return new Vector2D((float)(v1.X * Math.Sin(t * Math.PI * period) * sign), (float)(v1.Y * Math.Sin(t * Math.PI * period) * sign));
		}

		public Vector2D MovePlus(Vector2D v1, Vector2D v2, float t)
		{
			return Move(v1, v2, t, 1, 1);
		}

		public Vector2D MoveMinus(Vector2D v1, Vector2D v2, float t)
		{
			return Move(v1, v2, t, 1, -1);
		}
	}
}
