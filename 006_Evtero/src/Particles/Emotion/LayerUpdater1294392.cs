/*
 * Simulates force-free particles that fade each of the four color channels as well as one size
 * channel over their lifetime. Update steps each live record of the Particle1294344 layout in the
 * pinned ParticlesData buffer, fills each expired slot with the last live record, then lets every
 * emitter context append new particles while carried time, ParticleLimit and layer capacity allow.
 * InitParticle draws start values and per-second rates for position, velocity, lifetime, red,
 * green, blue, alpha and size, and StepParticle applies those rates linearly each step.
 */
using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	public class LayerUpdater1294392 : LayerUpdater
	{
		public override int ParticleSize
		{
			get
			{
				return Marshal.SizeOf(typeof(Particle1294344));
			}
		}
		public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			float timeInSecond = frameTime * 0.001f;
			fixed (byte* particles = layer.ParticlesData)
			{
				Particle1294344* p = (Particle1294344*)particles;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					// When a particle expires, the count drops, the last record fills its slot and
					// the same index is checked again, so no live particle is skipped.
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
				// The effective limit is the smaller of ParticleLimit and the capacity of the
				// buffer.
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
						// Duration -1 means emission never ends; otherwise a context stops
						// releasing once its elapsed time exceeds Duration.
						if (emitter.Duration == -1f || elapsedTime <= emitter.Duration)
						{
							float emitCounter = emitterContexts[i].EmitCount + timeInSecond;
							// EmissionRate is the seconds between releases, so a rate of 0.01
							// yields about 100 particles per second per context.
							while (emitCounter >= emissionRate && maxParticles > layer.ParticlesCount)
							{
								emitCounter -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
								// A new particle is pre-aged by the time left after its release;
								// if that outlasts its lifetime it is not counted and its slot is
								// reused.
								if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
								{
									layer.ParticlesCount++;
								}
							}
							if (emitCounter >= emissionRate)
							{
								// The carry is reduced below one interval only when the limit
								// ended the loop early.
								emitCounter %= emissionRate;
							}
							emitterContexts[i].EmitCount = emitCounter;
						}
					}
				}
			}
		}
		protected unsafe bool StepParticle(Emitter description, Particle1294344* particle, float timeInSeconds)
		{
			particle->LifeTime -= timeInSeconds;
			if (particle->LifeTime >= 0f)
			{
				Vector2D zero = Vector2D.Zero;
				// No force is applied, so velocity only changes by the zero vector and particles
				// travel in straight lines.
				particle->Direction.X += zero.X * timeInSeconds;
				particle->Direction.Y += zero.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;
				// All four color channels and size change at the fixed rates computed at creation.
				particle->ColorR += particle->DeltaColorR * timeInSeconds;
				particle->ColorG += particle->DeltaColorG * timeInSeconds;
				particle->ColorB += particle->DeltaColorB * timeInSeconds;
				particle->ColorA += particle->DeltaColorA * timeInSeconds;
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				return true;
			}
			return false;
		}
		protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1294344* particle)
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
			// Only the linear part of the transform is applied, to the varied emitter position
			// less origin.
			particle->Position.X = transform.A * newPositionX + transform.B * newPositionY;
			particle->Position.Y = transform.C * newPositionX + transform.D * newPositionY;
			random2 = (1f - (float)random.NextDouble() * 2f);
			float angle = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance * random2);
			float cos = MathHelper.Cos(angle);
			float sin = MathHelper.Sin(angle);
			particle->Direction.X = transform.A * cos + transform.B * sin;
			particle->Direction.Y = transform.C * cos + transform.D * sin;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// The speed, base plus up to its variance either way, scales the turned unit direction
			// into a velocity.
			float speed = emitter.Speed + emitter.SpeedVariance * random2;
			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;
			// NextDouble is in [0, 1), so lifetime can only be longer than the base value.
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			float oneOverLifeTime = 1f / particle->LifeTime;
			ColorF startColor = emitter.StartColor;
			ColorF endColor = emitter.EndColor;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// Each channel starts at its base plus a variance scaled by 1 - 2r, which lies in (-1,
			// 1].
			particle->ColorR = startColor.R + emitter.StartColorVariance.R * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// The rate spreads the gap to the varied end value over the lifetime: start 1, end 0.5
			// and lifetime 0.25 give -2 per second.
			particle->DeltaColorR = (endColor.R + emitter.EndColorVariance.R * random2 - particle->ColorR) * oneOverLifeTime;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->ColorG = startColor.G + emitter.StartColorVariance.G * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaColorG = (endColor.G + emitter.EndColorVariance.G * random2 - particle->ColorG) * oneOverLifeTime;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->ColorB = startColor.B + emitter.StartColorVariance.B * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaColorB = (endColor.B + emitter.EndColorVariance.B * random2 - particle->ColorB) * oneOverLifeTime;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// Alpha follows the same pattern as the other channels; each channel uses two draws of
			// its own, so the order of the calls fixes which random value each field gets.
			particle->ColorA = startColor.A + emitter.StartColorVariance.A * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaColorA = (endColor.A + emitter.EndColorVariance.A * random2 - particle->ColorA) * oneOverLifeTime;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// Size uses the same start-and-rate scheme as the colors.
			particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
		}
	}
}
