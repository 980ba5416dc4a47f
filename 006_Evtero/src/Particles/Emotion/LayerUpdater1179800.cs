/*
 * Runs gravity-driven particles for a layer whose records share the Particle1179656 layout of
 * position, velocity, lifetime, alpha and one size channel. Update steps every live record in the
 * pinned ParticlesData buffer, packs out expired ones by moving the last record down, then lets
 * each emitter context append new particles bounded by ParticleLimit and layer capacity.
 * InitParticle fixes starting values and per-second rates, and StepParticle adds gravity to
 * velocity, velocity to position, and the rates to alpha and size.
 */
using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	public class LayerUpdater1179800 : LayerUpdater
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
			// frameTime is read as milliseconds; 33 becomes 0.033 seconds.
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
				// A negative ParticleLimit wraps to a huge unsigned value and is then capped by
				// Capacity.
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
							// EmitCount carries unspent seconds between frames; with EmissionRate
							// 0.05, a carry of 0.04 and a 20 ms frame give 0.06, so one particle
							// is released and 0.01 carries over.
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
								// Only when the limit stopped the loop is the carry trimmed below
								// one interval, so no burst follows once space frees up.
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
			// A particle is removed only once its lifetime goes negative; reaching exactly zero
			// still counts as alive.
			if (particle->LifeTime >= 0f)
			{
				Vector2D acceleration = Vector2D.Zero;
				acceleration.X += description.Gravity.X;
				acceleration.Y += description.Gravity.Y;
				// Gravity is added to velocity before the position update, so it takes effect
				// within the same step.
				particle->Direction.X += acceleration.X * timeInSeconds;
				particle->Direction.Y += acceleration.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;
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
			// The 2x2 part of the transform maps the varied emitter position, measured from
			// origin, into Position; EmitPosition keeps the context position separately.
			particle->Position.X = transform.A * newPositionX + transform.B * newPositionY;
			particle->Position.Y = transform.C * newPositionX + transform.D * newPositionY;
			random2 = (1f - (float)random.NextDouble() * 2f);
			float angle = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance * random2);
			float cos = MathHelper.Cos(angle);
			float sin = MathHelper.Sin(angle);
			// No speed is drawn for this layout, so Direction stays the turned unit angle vector
			// until gravity changes it.
			particle->Direction.X = transform.A * cos + transform.B * sin;
			particle->Direction.Y = transform.C * cos + transform.D * sin;
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			// All per-second rates below divide by this, so they bring each value to its end just
			// as the particle expires.
			float oneOverLifeTime = 1f / particle->LifeTime;
			ColorF startColor = emitter.StartColor;
			ColorF endColor = emitter.EndColor;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->ColorA = startColor.A + emitter.StartColorVariance.A * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// Start 0.8, end 0.2 and lifetime 3 give an alpha change of -0.2 per second.
			particle->DeltaColorA = (endColor.A + emitter.EndColorVariance.A * random2 - particle->ColorA) * oneOverLifeTime;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// Every draw here advances the shared Random, so changing the order of draws changes
			// the values of later fields.
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
		}
	}
}
