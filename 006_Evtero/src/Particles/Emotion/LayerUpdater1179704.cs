using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Updates Particle1179656 records with no force: straight motion at a set speed, fading alpha
	/// and changing size.
	/// </summary>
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
			// Milliseconds to seconds.
			float num = frameTime * 0.001f;
			fixed (byte* ptr = layer.ParticlesData)
			{
				Particle1179656* ptr2 = (Particle1179656*)ptr;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					if (!this.StepParticle(layer.Emitter, &ptr2[i], num))
					{
						// Swap-remove with the last live particle.
						layer.ParticlesCount--;
						ptr2[i] = ptr2[layer.ParticlesCount];
						// Process slot i again after the swap.
						i--;
					}
				}
				Emitter emitter = layer.Emitter;
				EmitterContext[] emitterContexts = layer.EmitterContexts;
				uint num2 = (uint)emitter.ParticleLimit;
				// The particle limit never exceeds capacity.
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
						// -1 means no duration limit.
						if (emitter.Duration == -1f || num4 <= emitter.Duration)
						{
							float num5 = emitterContexts[i].EmitCount + num;
							// One spawn for each EmissionRate seconds of stored time while there
							// is still room.
							while (num5 >= emissionRate && (long)(ulong)num2 > layer.ParticlesCount)
							{
								num5 -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &ptr2[layer.ParticlesCount]);
								// Pre-age the spawn by the leftover time; if it dies at once it is
								// not counted.
								if (this.StepParticle(emitter, &ptr2[layer.ParticlesCount], num5))
								{
									layer.ParticlesCount++;
								}
							}
							if (num5 >= emissionRate)
							{
								// The limit stopped emission; trim the surplus time.
								num5 %= emissionRate;
							}
							emitterContexts[i].EmitCount = num5;
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns false when LifeTime goes negative.
		/// </summary>
		protected unsafe bool StepParticle(Emitter description, Particle1179656* particle, float timeInSeconds)
		{
			Particle1179656* ptr = particle;
			ptr->LifeTime -= timeInSeconds;
			if (ptr->LifeTime >= 0f)
			{
				Vector2D zero = Vector2D.Zero;
				// The acceleration is always zero here, so velocity stays as set at spawn.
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
		protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1179656* particle)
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
			// The offset from origin goes through the linear transform.
			particle->Position.X = transform.A * num3 + transform.B * num6;
			particle->Position.Y = transform.C * num3 + transform.D * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			float num7 = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance * num6);
			float num8 = MathHelper.Cos(num7);
			float num9 = MathHelper.Sin(num7);
			particle->Direction.X = transform.A * num8 + transform.B * num9;
			particle->Direction.Y = transform.C * num8 + transform.D * num9;
			num6 = (1f - (float)random.NextDouble() * 2f);
			// Speed scales the rotated unit direction.
			float num10 = emitter.Speed + emitter.SpeedVariance * num6;
			particle->Direction.X *= num10;
			particle->Direction.Y *= num10;
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			// A per-second rate so that alpha and size reach their end values at death.
			float num11 = 1f / particle->LifeTime;
			ColorF startColor = emitter.StartColor;
			ColorF endColor = emitter.EndColor;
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
