using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Updates Particle1294344 records: full RGBA colour fade, size change and motion at a set
	/// speed.
	/// </summary>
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
			// Milliseconds to seconds.
			float num = frameTime * 0.001f;
			fixed (byte* ptr = layer.ParticlesData)
			{
				Particle1294344* ptr2 = (Particle1294344*)ptr;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					if (!this.StepParticle(layer.Emitter, &ptr2[i], num))
					{
						// Swap-remove the expired particle with the last one.
						layer.ParticlesCount--;
						ptr2[i] = ptr2[layer.ParticlesCount];
						// Re-step the particle moved into slot i.
						i--;
					}
				}
				Emitter emitter = layer.Emitter;
				EmitterContext[] emitterContexts = layer.EmitterContexts;
				uint num2 = (uint)emitter.ParticleLimit;
				// Emission never goes past capacity.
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
						// -1 marks an endless emitter.
						if (emitter.Duration == -1f || num4 <= emitter.Duration)
						{
							float num5 = emitterContexts[i].EmitCount + num;
							// One spawn for each EmissionRate seconds accumulated.
							while (num5 >= emissionRate && (long)(ulong)num2 > layer.ParticlesCount)
							{
								num5 -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &ptr2[layer.ParticlesCount]);
								// Pre-age the spawn; a particle that dies at once is not counted.
								if (this.StepParticle(emitter, &ptr2[layer.ParticlesCount], num5))
								{
									layer.ParticlesCount++;
								}
							}
							if (num5 >= emissionRate)
							{
								// Only reached at the limit; the surplus time is trimmed.
								num5 %= emissionRate;
							}
							emitterContexts[i].EmitCount = num5;
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns false once the particle's life ends.
		/// </summary>
		protected unsafe bool StepParticle(Emitter description, Particle1294344* particle, float timeInSeconds)
		{
			Particle1294344* ptr = particle;
			ptr->LifeTime -= timeInSeconds;
			if (ptr->LifeTime >= 0f)
			{
				Vector2D zero = Vector2D.Zero;
				particle->Direction.X += zero.X * timeInSeconds;
				particle->Direction.Y += zero.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;
				// Each channel moves linearly, so it reaches its end value when LifeTime hits
				// zero.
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
			float num = (float)random.NextDouble();
			float num2 = emitter.PositionVariance.X * (num * 2f - 1f);
			float num3 = num2 + emitter.EmitterPosition.X - origin.X;
			float num4 = (float)random.NextDouble();
			float num5 = emitter.PositionVariance.Y * (num4 * 2f - 1f);
			float num6 = num5 + emitter.EmitterPosition.Y - origin.Y;
			// Only the transform's linear part is used, on the offset from origin.
			particle->Position.X = transform.A * num3 + transform.B * num6;
			particle->Position.Y = transform.C * num3 + transform.D * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			float num7 = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance * num6);
			float num8 = MathHelper.Cos(num7);
			float num9 = MathHelper.Sin(num7);
			particle->Direction.X = transform.A * num8 + transform.B * num9;
			particle->Direction.Y = transform.C * num8 + transform.D * num9;
			num6 = (1f - (float)random.NextDouble() * 2f);
			float num10 = emitter.Speed + emitter.SpeedVariance * num6;
			particle->Direction.X *= num10;
			particle->Direction.Y *= num10;
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			// The inverse lifetime turns each start-to-end difference into a per-second rate.
			float num11 = 1f / particle->LifeTime;
			ColorF startColor = emitter.StartColor;
			ColorF endColor = emitter.EndColor;
			num6 = (1f - (float)random.NextDouble() * 2f);
			// Each channel gets its own random factor, so the channels vary independently.
			particle->ColorR = startColor.R + emitter.StartColorVariance.R * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaColorR = (endColor.R + emitter.EndColorVariance.R * num6 - particle->ColorR) * num11;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->ColorG = startColor.G + emitter.StartColorVariance.G * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaColorG = (endColor.G + emitter.EndColorVariance.G * num6 - particle->ColorG) * num11;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->ColorB = startColor.B + emitter.StartColorVariance.B * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaColorB = (endColor.B + emitter.EndColorVariance.B * num6 - particle->ColorB) * num11;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->ColorA = startColor.A + emitter.StartColorVariance.A * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaColorA = (endColor.A + emitter.EndColorVariance.A * num6 - particle->ColorA) * num11;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * num6 - particle->SizeX) * num11;
		}
	}
}
