/*
 * Runs force-free particles that step through animation frames while their size changes over their
 * lifetime. Update steps live records of the Particle5242888 layout in the pinned ParticlesData
 * buffer, replacing expired ones with the last record, then each emitter context adds new
 * particles as its carried time and the limit allow. InitParticle draws position, velocity,
 * lifetime, size, a start frame and a frame speed from emitter values and variances, and
 * StepParticle moves, resizes and advances the frame value of each particle.
 */
using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	public class LayerUpdater5242936 : LayerUpdater
	{
		public override int ParticleSize
		{
			get
			{
				return Marshal.SizeOf(typeof(Particle5242888));
			}
		}
		public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			// frameTime is treated as milliseconds, so every later rate is per second.
			float timeInSecond = frameTime * 0.001f;
			fixed (byte* particles = layer.ParticlesData)
			{
				Particle5242888* p = (Particle5242888*)particles;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					// Expired particles are removed by moving the last record into their slot and
					// revisiting that index.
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
				// With a zero or negative rate nothing is emitted, and the contexts' ElapsedTime
				// does not advance.
				float emissionRate = emitter.EmissionRate;
				if (emissionRate > 0f)
				{
					for (int i = 0; i < layer.EmittersCount; i++)
					{
						float elapsedTime = emitterContexts[i].ElapsedTime + timeInSecond;
						emitterContexts[i].ElapsedTime = elapsedTime;
						if (emitter.Duration == -1f || elapsedTime <= emitter.Duration)
						{
							// Unspent seconds carry over in EmitCount: rate 0.1, carry 0.09 and a
							// 30 ms frame give 0.12, so one particle is released and 0.02 is kept.
							float emitCounter = emitterContexts[i].EmitCount + timeInSecond;
							while (emitCounter >= emissionRate && maxParticles > layer.ParticlesCount)
							{
								emitCounter -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
								// Aging the new particle by the leftover time spaces particles
								// released in the same frame as if released on schedule.
								if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
								{
									layer.ParticlesCount++;
								}
							}
							if (emitCounter >= emissionRate)
							{
								// The carry is cut below one interval only when the particle limit
								// ended the loop.
								emitCounter %= emissionRate;
							}
							emitterContexts[i].EmitCount = emitCounter;
						}
					}
				}
			}
		}
		protected unsafe bool StepParticle(Emitter description, Particle5242888* particle, float timeInSeconds)
		{
			particle->LifeTime -= timeInSeconds;
			if (particle->LifeTime >= 0f)
			{
				Vector2D zero = Vector2D.Zero;
				// No force acts, so velocity only changes by the zero vector.
				particle->Direction.X += zero.X * timeInSeconds;
				particle->Direction.Y += zero.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				// Frame grows at FrameSpeed per second: FrameSpeed 12 over 0.5 seconds adds 6; any
				// wrapping or rounding is left to the code that reads it.
				particle->Frame += timeInSeconds * particle->FrameSpeed;
				return true;
			}
			return false;
		}
		protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle5242888* particle)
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
			// Position is the varied emitter position less origin, passed through the 2x2 part of
			// the transform.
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
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			// Dividing the size gap by lifetime lets SizeX reach its varied end value as the
			// particle expires.
			float oneOverLifeTime = 1f / particle->LifeTime;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// The start frame and frame speed each vary by up to their variance in either
			// direction and stay fixed in form for the particle's life.
			particle->Frame = emitter.StartFrame + emitter.StartFrameVariance * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->FrameSpeed = emitter.FrameSpeed + emitter.FrameSpeedVariance * random2;
		}
	}
}
