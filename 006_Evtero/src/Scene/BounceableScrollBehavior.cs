/*
 * Drives a scroll offset from pointer input, with rubber-band resistance past the edges and a
 * spring-damped fling after release. Down puts it in Moved, Move shifts the position by the
 * resisted finger delta and adds to a velocity, and Up adds the last flick and switches to
 * Scrolled. From then on the frame pulse calls OnUpdate: while dragging it decays the velocity,
 * and after release it integrates it until Decelerate reports rest. SetParams must run first to
 * set the limits and per-axis flags, and positions are published negated through ChangePosition.
 */
using System;
using Evtero.Utils;


namespace Evtero.Scene
{
	public class BounceableScrollBehavior : ScrollBehavior
	{
		private enum State
		{
			Idle,
			Moved,
			Scrolled
		};


		/// <summary>
		/// Speed, and also distance, below which Calculate treats an axis as settled.
		/// </summary>
		public float AccelEpsilon;
		public float SpringStiffness;
		public float Damping;
		/// <summary>
		/// Overshoot distance at which drag and fling are fully stopped; the resistance factor
		/// falls linearly from 1 to 0 across it.
		/// </summary>
		public float Resistance;


		/// <summary>
		/// Lower position limit per axis, zero or negative; the upper limit is always 0.
		/// </summary>
		private Vector2D _delta;
		private Vector2D _currPos;
		/// <summary>
		/// Used as a velocity in position units per second: Calculate adds it times the step in
		/// seconds to the position.
		/// </summary>
		private Vector2D _acceleration;
		private State _state;
		private bool _hScrolled;
		private bool _vScrolled;


		public BounceableScrollBehavior(IFramePulse pulse)
		{
			SpringStiffness = 6.0f;
			Damping = 2.0f;
			Resistance = 200.0f;
			AccelEpsilon = 0.1f;

			// Subscribes through WeakEventHandler, passing one lambda that forwards to OnUpdate
			// and one that detaches the handler from the pulse.
			pulse.FramePulsate += WeakEventHandler.Make<IFramePulse, BounceableScrollBehavior, float>(pulse, this, (c, p) => c.OnUpdate(p), (s, e) => s.FramePulsate -= e);
			_state = State.Idle;
		}


		public override void Cancel()
		{
			_acceleration = Vector2D.Zero;
			_state = State.Idle;
		}


		public override void Down(Vector2D position)
		{
			_currPos = position;
			_acceleration = Vector2D.Zero;
			_state = State.Moved;
		}


		public override void Move(Vector2D position, float dx, float dy, float dt)
		{
			// Moves are ignored unless Down started a drag that Up has not yet ended.
			if (_state == State.Moved)
			{
				var dir = Vector2D.Zero;
				if (_hScrolled)
				{
					// Only scrollable axes move. Example: Resistance 200, position.X 50 and dx 10
					// is overshoot toward the right, giving factor (200-50)/200 = 0.75, so the
					// content moves 7.5.
					dir.X = CalculateResistance(position.X, dx, _delta.X, 0.0f) * dx;
				}
				if (_vScrolled)
				{
					dir.Y = CalculateResistance(position.Y, dy, _delta.Y, 0.0f) * dy;
				}

				_currPos = position + dir;

				// Turns a delta over dt milliseconds into a per-second value, and Math.Max keeps
				// dt 0 from dividing by zero; dt 16 gives factor 62.5.
				var factor = 1000 / Math.Max(dt, 1);
				_acceleration += dir * factor;

				OnChangePosition(new Vector2D(-_currPos.X, -_currPos.Y));
			}
		}


		public override void Up(Vector2D position, float dx, float dy, float dt)
		{
			if (_state == State.Moved)
			{
				// Unlike Move, the last delta is not applied to _currPos; only its velocity is
				// added.
				var accelFactor = 1000 / Math.Max(dt, 1);
				var dir = Vector2D.Zero;
				if (_hScrolled)
				{
					dir.X = CalculateResistance(position.X, dx, _delta.X, 0.0f) * dx * accelFactor;
				}
				if (_vScrolled)
				{
					dir.Y = CalculateResistance(position.Y, dy, _delta.Y, 0.0f) * dy * accelFactor;
				}
				_acceleration += dir;

				// From here OnUpdate runs Decelerate on every frame instead of decaying the
				// velocity.
				_state = State.Scrolled;
			}
		}


		private void OnUpdate(float time)
		{
			if (_state == State.Moved)
			{
				// Halving each frame while the finger is down makes stale motion fade: after three
				// frames without moves only 1/8 of the velocity remains.
				_acceleration *= 0.5f;
			}
			else if (_state == State.Scrolled)
			{
				if (Decelerate(time))
				{
					_state = State.Idle;
					OnScrollFinished();
				}
			}
		}


		public override void SetParams(Size scrollSize, Size contentSize)
		{
			// Example: scroll width 300 and content 500 give a range of [-200, 0]; content that
			// fits gives 0 and disables the axis.
			_delta.X = contentSize.Width <= scrollSize.Width ? 0 : scrollSize.Width - contentSize.Width;
			_delta.Y = contentSize.Height <= scrollSize.Height ? 0 : scrollSize.Height - contentSize.Height;

			_hScrolled = contentSize.Width > scrollSize.Width;
			_vScrolled = contentSize.Height > scrollSize.Height;
		}


		/// <summary>
		/// Returns 1 inside [min, max] or when moving back toward the range; otherwise it falls
		/// from 1 to 0 as the overshoot grows to Resistance.
		/// </summary>
		private float CalculateResistance(float v, float direction, float min, float max)
		{
			float delta;

			if (v > max && direction > 0)
			{
				delta = v - max;
			}
			else if (v < min && direction < 0)
			{
				delta = min - v;
			}
			else
			{
				return 1.0f;
			}

			return Resistance > delta ? (Resistance - delta) / Resistance : 0.0f;
		}


		/// <summary>
		/// Advances one axis by dt seconds and returns false once it is at rest. Example: accel
		/// 1000, Damping 2, dt 0.016 gives 1000 - 1000*0.016*2 = 968, so the position moves 15.488.
		/// </summary>
		private bool Calculate(ref float pos, ref float accel, float min, float max, float dt)
		{
			float resistance = CalculateResistance(pos, accel, min, max);

			accel = CalculateSpring(accel, 0.0f, 0.0f, Damping, dt) * resistance;
			pos += accel * dt;

			// dist is the amount the stiffness spring pulls pos back toward [min, max] this step,
			// and it is 0 inside the range.
			float dist = pos - CalculateSpring(pos, min, max, SpringStiffness, dt);
			pos -= dist;

			// Rest is checked only once the velocity is tiny: the axis snaps to 0 or to min, or it
			// stops where it is when the spring correction is negligible.
			if (Math.Abs(accel) < AccelEpsilon)
			{
				if (Math.Abs(pos) < AccelEpsilon)
				{
					pos = 0.0f;
					accel = 0.0f;
					return false;
				}

				if (Math.Abs(min - pos) < AccelEpsilon)
				{
					pos = min;
					accel = 0.0f;
					return false;
				}

				if (Math.Abs(dist) < AccelEpsilon)
				{
					return false;
				}
			}

			return true;
		}


		/// <summary>
		/// Moves v toward t by the fraction dt*stiffness; stiffness 6 at dt 0.016 closes 9.6% of
		/// the gap.
		/// </summary>
		private static float Spring(float v, float t, float stiffness, float dt)
		{
			float delta = t - v;

			return v + delta * dt * stiffness;
		}


		/// <summary>
		/// With min and max both 0, as Calculate uses for the velocity, any nonzero value decays
		/// toward 0.
		/// </summary>
		private static float CalculateSpring(float v, float min, float max, float stiffness, float dt)
		{
			{
				if (v > max)
				{
					return Spring(v, max, stiffness, dt);
				}
				if (v < min)
				{
					return Spring(v, min, stiffness, dt);
				}
				return v;
			}
		}


		private bool Decelerate(float dt)
		{
			// Clamping to 1..100 ms keeps a long frame gap from making one huge step; the value is
			// then converted to seconds.
			dt = MathHelper.Clamp(dt, 1f, 100f);

			bool b1 = Calculate(ref _currPos.X, ref _acceleration.X, _delta.X, 0, dt / 1000f);
			bool b2 = Calculate(ref _currPos.Y, ref _acceleration.Y, _delta.Y, 0, dt / 1000f);

			OnChangePosition(_currPos * -1f);

			// The non-short-circuit | guarantees that both axes are stepped every frame.
			return !(b1 | b2);
		}
	}
}
