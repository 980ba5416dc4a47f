using System;
using Evtero.Utils;

namespace Evtero.Particles
{
	/// <summary>
	/// Steps and emits the particles of an AbstractParticleSystem the same way the Emotion layer
	/// updaters do: dead particles are swapped out, new ones are aged by the time left after their
	/// emit moment.
	/// </summary>
	public class ParticleSystem : AbstractParticleSystem
	{
		private readonly Random _random;
		private Particle[] _particles;
		private int _particleCount;
		private float _elapsedTime;
		private float _emitCount;

		public ParticleSystem(Random random, int maxParticlesCount)
		{
			_random = random;
			_particles = new Particle[maxParticlesCount];
		}

		public override int MaxParticlesCount
		{
			get { return _particles.Length; }
			set
			{
				Array.Resize(ref _particles, value);
				if (_particleCount > value)
					_particleCount = value;
			}
		}

		public override int ParticleCount
		{
			get { return _particleCount; }
		}

		public override Particle[] Particles
		{
			get { return _particles; }
		}

		public override void Begin()
		{
			_particleCount = 0;
			_elapsedTime = 0;
			_emitCount = 0;
		}

		public override void Step(float frameTime)
		{
			float time = frameTime * 0.001f;
			for (int i = 0; i < _particleCount; i++)
				if (!StepParticle(ref _particles[i], time))
				{
					_particleCount--;
					_particles[i] = _particles[_particleCount];
					i--;
				}
			if (EmissionRate <= 0)
				return;
			_elapsedTime += time;
			if (Duration != -1 && _elapsedTime > Duration)
				return;
			float secToEmit = _emitCount + time;
			while (secToEmit >= EmissionRate && _particleCount < _particles.Length)
			{
				secToEmit -= EmissionRate;
				InitParticle(ref _particles[_particleCount]);
				if (StepParticle(ref _particles[_particleCount], secToEmit))
					_particleCount++;
			}
			if (secToEmit >= EmissionRate)
				secToEmit %= EmissionRate;
			_emitCount = secToEmit;
		}

		private bool StepParticle(ref Particle particle, float time)
		{
			particle.LifeTime -= time;
			if (particle.LifeTime < 0)
				return false;
			Vector2D acceleration = Gravity;
			if (particle.Position.X != 0 || particle.Position.Y != 0)
			{
				Vector2D.Normalize(ref particle.Position, out Vector2D radial);
				acceleration.X += radial.X * particle.RadialAccel + radial.Y * particle.TangentialAccel;
				acceleration.Y += radial.Y * particle.RadialAccel - radial.X * particle.TangentialAccel;
			}
			particle.Direction.X += acceleration.X * time;
			particle.Direction.Y += acceleration.Y * time;
			particle.Position.X += particle.Direction.X * time;
			particle.Position.Y += particle.Direction.Y * time;
			particle.Color.R += particle.DeltaColor.R * time;
			particle.Color.G += particle.DeltaColor.G * time;
			particle.Color.B += particle.DeltaColor.B * time;
			particle.Color.A += particle.DeltaColor.A * time;
			particle.Rotate += particle.DeltaRotate * time;
			particle.Size += particle.DeltaSize * time;
			particle.Frame += particle.FrameSpeed * time;
			return true;
		}

		private float Spread()
		{
			return 1 - (float) _random.NextDouble() * 2;
		}

		private void InitParticle(ref Particle particle)
		{
			particle.EmitPosition = WorldEmitterPosition;
			Vector2D offset = new Vector2D(EmitterPosition.X + PositionVariance.X * Spread(), EmitterPosition.Y + PositionVariance.Y * Spread());
			Matrix2D.Multiply(ref WorldEmitterTransform, ref offset, out particle.Position);

			float angle = MathHelper.ToRadians(Angle + AngleVariance * Spread());
			Vector2D direction = new Vector2D(MathHelper.Cos(angle), MathHelper.Sin(angle));
			Matrix2D.Multiply(ref WorldEmitterTransform, ref direction, out particle.Direction);
			float speed = Speed + SpeedVariance * Spread();
			particle.Direction.X *= speed;
			particle.Direction.Y *= speed;

			particle.RadialAccel = RadialAccel + RadialAccelVariance * Spread();
			particle.TangentialAccel = TangentialAccel + TangentialAccelVariance * Spread();

			particle.LifeTime = LifeTime + LifeTimeVariance * (float) _random.NextDouble();
			float invLifeTime = 1 / particle.LifeTime;

			particle.Color.R = StartColor.R + StartColorVariance.R * Spread();
			particle.Color.G = StartColor.G + StartColorVariance.G * Spread();
			particle.Color.B = StartColor.B + StartColorVariance.B * Spread();
			particle.Color.A = StartColor.A + StartColorVariance.A * Spread();
			particle.DeltaColor.R = (EndColor.R + EndColorVariance.R * Spread() - particle.Color.R) * invLifeTime;
			particle.DeltaColor.G = (EndColor.G + EndColorVariance.G * Spread() - particle.Color.G) * invLifeTime;
			particle.DeltaColor.B = (EndColor.B + EndColorVariance.B * Spread() - particle.Color.B) * invLifeTime;
			particle.DeltaColor.A = (EndColor.A + EndColorVariance.A * Spread() - particle.Color.A) * invLifeTime;

			particle.Size = StartSize + StartSizeVariance * Spread();
			particle.DeltaSize = (EndSize + EndSizeVariance * Spread() - particle.Size) * invLifeTime;
			particle.Rotate = StartRotate + StartRotateVariance * Spread();
			particle.DeltaRotate = (EndRotate + EndRotateVariance * Spread() - particle.Rotate) * invLifeTime;
			particle.Frame = StartFrame + StartFrameVariance * Spread();
			particle.FrameSpeed = FrameSpeed + FrameSpeedVariance * Spread();
		}
	}
}
