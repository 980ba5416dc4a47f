using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Updates one layer whose particle buffer holds Particle1179656 records; applies constant
	/// gravity and animates alpha and size only.
	/// </summary>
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
			// frameTime is in milliseconds; all particle fields are advanced in seconds, so 16 ms
			// becomes 0.016.
			float num = frameTime * 0.001f;
			fixed (byte* ptr = layer.ParticlesData)
			{
				Particle1179656* ptr2 = (Particle1179656*)ptr;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					if (!this.StepParticle(layer.Emitter, &ptr2[i], num))
					{
						// Swap-remove: the last live particle is copied into slot i, so order is
						// not kept but removal costs O(1).
						layer.ParticlesCount--;
						ptr2[i] = ptr2[layer.ParticlesCount];
						// Step back so the particle just moved into slot i is aged this frame as
						// well.
						i--;
					}
				}
				Emitter emitter = layer.Emitter;
				EmitterContext[] emitterContexts = layer.EmitterContexts;
				uint num2 = (uint)emitter.ParticleLimit;
				// Never emit past the buffer, even if the emitter asks for more particles than the
				// layer holds.
				if (num2 > layer.Capacity)
				{
					num2 = layer.Capacity;
				}
				float emissionRate = emitter.EmissionRate;
				if (emissionRate > 0f)
				{
					for (int i = 0; i < layer.EmittersCount; i++)
					{
						float num3;
						float num4 = num3 = emitterContexts[i].ElapsedTime + num;
						emitterContexts[i].ElapsedTime = num3;
						// A Duration of -1 means the emitter runs forever; otherwise emission
						// stops once its elapsed time passes Duration.
						if (emitter.Duration == -1f || num4 <= emitter.Duration)
						{
							// EmitCount carries leftover time between frames; EmissionRate is the
							// seconds between spawns, so 0.05 with 0.12 s gives two spawns and
							// 0.02 s carried over.
							float num5 = emitterContexts[i].EmitCount + num;
							while (num5 >= emissionRate && (long)(ulong)num2 > layer.ParticlesCount)
							{
								num5 -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &ptr2[layer.ParticlesCount]);
								// The new particle is aged by the leftover time so spawns within
								// one frame are spread out; one that dies at once leaves its slot
								// free for reuse.
								if (this.StepParticle(emitter, &ptr2[layer.ParticlesCount], num5))
								{
									layer.ParticlesCount++;
								}
							}
							// Reached when the particle limit stopped the loop; the backlog is
							// trimmed so a burst does not come later.
							if (num5 >= emissionRate)
							{
								num5 %= emissionRate;
							}
							emitterContexts[i].EmitCount = num5;
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns false once LifeTime drops below zero; the caller then removes the particle.
		/// </summary>
		protected unsafe bool StepParticle(Emitter description, Particle1179656* particle, float timeInSeconds)
		{
			Particle1179656* ptr = particle;
			ptr->LifeTime -= timeInSeconds;
			if (ptr->LifeTime >= 0f)
			{
				Vector2D zero = Vector2D.Zero;
				zero.X += description.Gravity.X;
				zero.Y += description.Gravity.Y;
				// Explicit Euler: velocity takes the acceleration first, then position moves with
				// the new velocity.
				particle->Direction.X += zero.X * timeInSeconds;
				particle->Direction.Y += zero.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;
				particle->ColorA += particle->DeltaColorA * timeInSeconds;
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Fills a new particle from the emitter settings; each variance is scaled by a random
		/// factor in [-1, 1).
		/// </summary>
		protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1179656* particle)
		{
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;
			Emitter emitter = layer.Emitter;
			float num = (float)random.NextDouble();
			float num2 = emitter.PositionVariance.X * (num * 2f - 1f);
			// Position is taken relative to origin and then put through the 2x2 transform, with no
			// translation.
			float num3 = num2 + emitter.EmitterPosition.X - origin.X;
			float num4 = (float)random.NextDouble();
			float num5 = emitter.PositionVariance.Y * (num4 * 2f - 1f);
			float num6 = num5 + emitter.EmitterPosition.Y - origin.Y;
			particle->Position.X = transform.A * num3 + transform.B * num6;
			particle->Position.Y = transform.C * num3 + transform.D * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			float num7 = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance * num6);
			float num8 = MathHelper.Cos(num7);
			float num9 = MathHelper.Sin(num7);
			// The unit direction is rotated by the same transform; this variant gives it no speed
			// factor, so speed is 1.
			particle->Direction.X = transform.A * num8 + transform.B * num9;
			particle->Direction.Y = transform.C * num8 + transform.D * num9;
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			// Inverse lifetime turns the start-to-end difference into a per-second rate; a zero
			// lifetime gives an infinite rate.
			float num10 = 1f / particle->LifeTime;
			ColorF startColor = emitter.StartColor;
			ColorF endColor = emitter.EndColor;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->ColorA = startColor.A + emitter.StartColorVariance.A * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaColorA = (endColor.A + emitter.EndColorVariance.A * num6 - particle->ColorA) * num10;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * num6 - particle->SizeX) * num10;
		}
	}
}
