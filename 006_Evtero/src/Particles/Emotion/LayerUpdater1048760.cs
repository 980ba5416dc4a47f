/*
 * Ages, moves and spawns particles for a layer whose records hold a position, a velocity, a
 * lifetime and one size channel, with the emitter's gravity as the only force. Update first steps
 * every live particle in place inside the pinned ParticlesData buffer and packs out expired ones,
 * then lets each emitter context write new records into the free tail of that same buffer.
 * InitParticle fills a record from emitter base values plus random variance, and StepParticle both
 * ages old particles and pre-ages fresh ones.
 */
using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	public class LayerUpdater1048760 : LayerUpdater
	{
		public override int ParticleSize
		{
			get
			{
				return Marshal.SizeOf(typeof(Particle1048584));
			}
		}
		public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			// frameTime is taken as milliseconds, so a 16 ms frame steps by 0.016 seconds.
			float timeInSecond = frameTime * 0.001f;
			fixed (byte* particles = layer.ParticlesData)
			{
				Particle1048584* p = (Particle1048584*)particles;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					// An expired particle is overwritten by the last live one and i is moved back,
					// so the moved record is still stepped in this pass; particle order is not
					// kept.
					if (!this.StepParticle(layer.Emitter, &p[i], timeInSecond))
					{
						layer.ParticlesCount--;
						p[i] = p[layer.ParticlesCount];
						i--;
					}
				}
				Emitter emitter = layer.Emitter;
				EmitterContext[] emitterContexts = layer.EmitterContexts;
				uint maxParticles = (uint)emitter.ParticleLimit;
				if (maxParticles > layer.Capacity)
				{
					maxParticles = layer.Capacity;
				}
				float emissionRate = emitter.EmissionRate;
				if (emissionRate > 0f)
				{
					for (int i = 0; i < layer.EmittersCount; i++)
					{
						float elapsedTime = emitterContexts[i].ElapsedTime + timeInSecond;
						emitterContexts[i].ElapsedTime = elapsedTime;
						if (emitter.Duration == -1f || elapsedTime <= emitter.Duration)
						{
							// EmitCount carries leftover seconds, and EmissionRate is the gap in
							// seconds between releases: with rate 0.02, carry 0.005 and a 16 ms
							// frame, the counter reaches 0.021, one particle is made and 0.001 is
							// kept.
							float emitCounter = emitterContexts[i].EmitCount + timeInSecond;
							while (emitCounter >= emissionRate && maxParticles > layer.ParticlesCount)
							{
								emitCounter -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
								// The new particle is aged by the time left after its release, so
								// those released earlier in a long frame are further along; if
								// that time exceeds its lifetime the count is not raised and the
								// slot is reused.
								if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
								{
									layer.ParticlesCount++;
								}
							}
							if (emitCounter >= emissionRate)
							{
								emitCounter %= emissionRate;
							}
							emitterContexts[i].EmitCount = emitCounter;
						}
					}
				}
			}
		}
		protected unsafe bool StepParticle(Emitter description, Particle1048584* particle, float timeInSeconds)
		{
			// Lifetime drops before the test, so a particle at exactly zero survives this step and
			// is removed once it goes negative.
			particle->LifeTime -= timeInSeconds;
			if (particle->LifeTime >= 0f)
			{
				Vector2D acceleration = Vector2D.Zero;
				acceleration.X += description.Gravity.X;
				acceleration.Y += description.Gravity.Y;
				// Velocity is updated before position, so this step's gravity already moves the
				// particle.
				particle->Direction.X += acceleration.X * timeInSeconds;
				particle->Direction.Y += acceleration.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				return true;
			}
			return false;
		}
		protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1048584* particle)
		{
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;
			Emitter emitter = layer.Emitter;
			float random1 = (float)random.NextDouble();
			float offsetX = emitter.PositionVariance.X * (random1 * 2f - 1f);
			float newPositionX = offsetX + emitter.EmitterPosition.X - origin.X;
			float random2 = (float)random.NextDouble();
			float offsetY = emitter.PositionVariance.Y * (random2 * 2f - 1f);
			float newPositionY = offsetY + emitter.EmitterPosition.Y - origin.Y;
			// Only the 2x2 part of the transform is applied, to the varied emitter position less
			// origin, so Position is relative to origin.
			particle->Position.X = transform.A * newPositionX + transform.B * newPositionY;
			particle->Position.Y = transform.C * newPositionX + transform.D * newPositionY;
			random2 = (1f - (float)random.NextDouble() * 2f);
			float angle = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance * random2);
			float cos = MathHelper.Cos(angle);
			float sin = MathHelper.Sin(angle);
			particle->Direction.X = transform.A * cos + transform.B * sin;
			particle->Direction.Y = transform.C * cos + transform.D * sin;
			random2 = (1f - (float)random.NextDouble() * 2f);
			float speed = emitter.Speed + emitter.SpeedVariance * random2;
			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;
			// NextDouble is in [0, 1), so the variance can only lengthen the lifetime.
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			float oneOverLifeTime = 1f / particle->LifeTime;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// The per-second change makes SizeX reach the varied end size as lifetime runs out:
			// start 10, end 30 and lifetime 2 give 10 per second.
			particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
		}
	}
}
