/*
 * Runs particles for a layer whose records carry position, velocity, lifetime, alpha and one size
 * channel, and which feel no force at all. Update steps live particles in place in the pinned
 * ParticlesData buffer, swapping the last record into each expired slot, then each emitter context
 * appends new particles at the end of the buffer while time and the particle limit allow.
 * InitParticle sets start values and per-second rates so that alpha and size glide to their end
 * values over the particle's life, and StepParticle applies those rates.
 */
using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	public class LayerUpdater1179704 : LayerUpdater
	{
		public override int ParticleSize
		{
			get
			{
				return Marshal.SizeOf(typeof(Particle1179656));
			}
		}
		public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			float timeInSecond = frameTime * 0.001f;
			fixed (byte* particles = layer.ParticlesData)
			{
				Particle1179656* p = (Particle1179656*)particles;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					if (!this.StepParticle(layer.Emitter, &p[i], timeInSecond))
					{
						layer.ParticlesCount--;
						p[i] = p[layer.ParticlesCount];
						i--;
					}
				}
				Emitter emitter = layer.Emitter;
				EmitterContext[] emitterContexts = layer.EmitterContexts;
				// A negative ParticleLimit turns into a very large unsigned value here and is then
				// held to the layer capacity.
				uint maxParticles = (uint)emitter.ParticleLimit;
				if (maxParticles > layer.Capacity)
				{
					maxParticles = layer.Capacity;
				}
				float emissionRate = emitter.EmissionRate;
				// With a zero or negative rate nothing is emitted, and ElapsedTime is not advanced
				// either.
				if (emissionRate > 0f)
				{
					for (int i = 0; i < layer.EmittersCount; i++)
					{
						float elapsedTime = emitterContexts[i].ElapsedTime + timeInSecond;
						emitterContexts[i].ElapsedTime = elapsedTime;
						// A Duration of -1 means the emitter never stops; otherwise emission ends
						// once the context's elapsed time passes Duration, and EmitCount is then
						// left untouched.
						if (emitter.Duration == -1f || elapsedTime <= emitter.Duration)
						{
							float emitCounter = emitterContexts[i].EmitCount + timeInSecond;
							while (emitCounter >= emissionRate && maxParticles > layer.ParticlesCount)
							{
								emitCounter -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
								if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
								{
									layer.ParticlesCount++;
								}
							}
							if (emitCounter >= emissionRate)
							{
								// Reached only when the particle limit ended the loop; the backlog
								// is cut below one interval so space freed later does not cause a
								// burst.
								emitCounter %= emissionRate;
							}
							emitterContexts[i].EmitCount = emitCounter;
						}
					}
				}
			}
		}
		protected unsafe bool StepParticle(Emitter description, Particle1179656* particle, float timeInSeconds)
		{
			particle->LifeTime -= timeInSeconds;
			if (particle->LifeTime >= 0f)
			{
				Vector2D zero = Vector2D.Zero;
				// No force is read, so the velocity only changes by the zero vector and particles
				// move in straight lines.
				particle->Direction.X += zero.X * timeInSeconds;
				particle->Direction.Y += zero.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;
				// Alpha and size change linearly at the rates fixed when the particle was created.
				particle->ColorA += particle->DeltaColorA * timeInSeconds;
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				return true;
			}
			return false;
		}
		protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1179656* particle)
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
			particle->Position.X = transform.A * newPositionX + transform.B * newPositionY;
			particle->Position.Y = transform.C * newPositionX + transform.D * newPositionY;
			// 1 - 2r lies in (-1, 1], so each variance shifts a base value by up to its full
			// amount either way.
			random2 = (1f - (float)random.NextDouble() * 2f);
			float angle = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance * random2);
			float cos = MathHelper.Cos(angle);
			float sin = MathHelper.Sin(angle);
			// Only the linear part of the transform turns the unit angle vector, so the emission
			// angle rotates with the transform but the origin does not shift it.
			particle->Direction.X = transform.A * cos + transform.B * sin;
			particle->Direction.Y = transform.C * cos + transform.D * sin;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// The drawn speed scales the turned direction, so Direction holds velocity in units
			// per second.
			float speed = emitter.Speed + emitter.SpeedVariance * random2;
			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			// Lifetime rates divide by this; a lifetime of 0 makes it infinite.
			float oneOverLifeTime = 1f / particle->LifeTime;
			ColorF startColor = emitter.StartColor;
			ColorF endColor = emitter.EndColor;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->ColorA = startColor.A + emitter.StartColorVariance.A * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// The rate is the gap from start to varied end alpha per second of life: start 1, end
			// 0 and lifetime 0.5 give -2 per second.
			particle->DeltaColorA = (endColor.A + emitter.EndColorVariance.A * random2 - particle->ColorA) * oneOverLifeTime;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
		}
	}
}
