using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Updates Particle5242888 records: motion at a set speed, changing size and a moving animation
	/// frame, with no colour.
	/// </summary>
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
			// Milliseconds to seconds.
			float num = frameTime * 0.001f;
			fixed (byte* ptr = layer.ParticlesData)
			{
				Particle5242888* ptr2 = (Particle5242888*)ptr;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					if (!this.StepParticle(layer.Emitter, &ptr2[i], num))
					{
						// Swap-remove with the last particle; order is not kept.
						layer.ParticlesCount--;
						ptr2[i] = ptr2[layer.ParticlesCount];
						// Revisit the slot that was just filled.
						i--;
					}
				}
				Emitter emitter = layer.Emitter;
				EmitterContext[] emitterContexts = layer.EmitterContexts;
				uint num2 = (uint)emitter.ParticleLimit;
				// Cap the limit at buffer capacity.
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
						// Duration -1 means infinite.
						if (emitter.Duration == -1f || num4 <= emitter.Duration)
						{
							float num5 = emitterContexts[i].EmitCount + num;
							// Emit while the stored time covers an interval and there is room.
							while (num5 >= emissionRate && (long)(ulong)num2 > layer.ParticlesCount)
							{
								num5 -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &ptr2[layer.ParticlesCount]);
								// Age the new particle by the leftover time.
								if (this.StepParticle(emitter, &ptr2[layer.ParticlesCount], num5))
								{
									layer.ParticlesCount++;
								}
							}
							if (num5 >= emissionRate)
							{
								// Trim the backlog when the limit blocked emission.
								num5 %= emissionRate;
							}
							emitterContexts[i].EmitCount = num5;
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns false when the particle expires.
		/// </summary>
		protected unsafe bool StepParticle(Emitter description, Particle5242888* particle, float timeInSeconds)
		{
			Particle5242888* ptr = particle;
			ptr->LifeTime -= timeInSeconds;
			if (ptr->LifeTime >= 0f)
			{
				Vector2D zero = Vector2D.Zero;
				particle->Direction.X += zero.X * timeInSeconds;
				particle->Direction.Y += zero.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				// Frame is a float and grows by FrameSpeed frames per second; it is not wrapped
				// here.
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
			float num = (float)random.NextDouble();
			float num2 = emitter.PositionVariance.X * (num * 2f - 1f);
			float num3 = num2 + emitter.EmitterPosition.X - origin.X;
			float num4 = (float)random.NextDouble();
			float num5 = emitter.PositionVariance.Y * (num4 * 2f - 1f);
			float num6 = num5 + emitter.EmitterPosition.Y - origin.Y;
			// Position is relative to origin, mapped through the transform.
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
			// Size rate, so the size reaches its end value at death.
			float num11 = 1f / particle->LifeTime;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * num6 - particle->SizeX) * num11;
			num6 = (1f - (float)random.NextDouble() * 2f);
			// A random start frame keeps particles out of step with one another.
			particle->Frame = emitter.StartFrame + emitter.StartFrameVariance * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->FrameSpeed = emitter.FrameSpeed + emitter.FrameSpeedVariance * num6;
		}
	}
}
