using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Updates a layer of Particle1048584 records: gravity, speed and size, with no colour.
	/// </summary>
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
			// Milliseconds to seconds, so 16 ms gives 0.016.
			float num = frameTime * 0.001f;
			fixed (byte* ptr = layer.ParticlesData)
			{
				Particle1048584* ptr2 = (Particle1048584*)ptr;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					if (!this.StepParticle(layer.Emitter, &ptr2[i], num))
					{
						// Swap-remove with the last live particle; order is not kept.
						layer.ParticlesCount--;
						ptr2[i] = ptr2[layer.ParticlesCount];
						// Re-check slot i, which now holds the moved particle.
						i--;
					}
				}
				Emitter emitter = layer.Emitter;
				EmitterContext[] emitterContexts = layer.EmitterContexts;
				uint num2 = (uint)emitter.ParticleLimit;
				// The particle limit is capped at the buffer capacity.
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
							// Each EmissionRate seconds of stored time gives one spawn; 0.03 s of
							// time at 0.01 gives three.
							while (num5 >= emissionRate && (long)(ulong)num2 > layer.ParticlesCount)
							{
								num5 -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &ptr2[layer.ParticlesCount]);
								// Age the spawn by the remaining time; a particle that already
								// expired is not counted, and its slot is written over later.
								if (this.StepParticle(emitter, &ptr2[layer.ParticlesCount], num5))
								{
									layer.ParticlesCount++;
								}
							}
							// Only true when capacity ran out; leftover time is reduced below one
							// interval.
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
		/// Returns false once the particle's life is over.
		/// </summary>
		protected unsafe bool StepParticle(Emitter description, Particle1048584* particle, float timeInSeconds)
		{
			Particle1048584* ptr = particle;
			ptr->LifeTime -= timeInSeconds;
			if (ptr->LifeTime >= 0f)
			{
				Vector2D zero = Vector2D.Zero;
				zero.X += description.Gravity.X;
				zero.Y += description.Gravity.Y;
				// Velocity is updated before position, so gravity already acts on this frame's
				// move.
				particle->Direction.X += zero.X * timeInSeconds;
				particle->Direction.Y += zero.Y * timeInSeconds;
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
			float num = (float)random.NextDouble();
			float num2 = emitter.PositionVariance.X * (num * 2f - 1f);
			// The offset from origin is mapped through the transform's linear part only.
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
			particle->Direction.X = transform.A * num8 + transform.B * num9;
			particle->Direction.Y = transform.C * num8 + transform.D * num9;
			num6 = (1f - (float)random.NextDouble() * 2f);
			float num10 = emitter.Speed + emitter.SpeedVariance * num6;
			// The rotated unit direction is scaled by the speed, so Direction is a velocity in
			// units per second.
			particle->Direction.X *= num10;
			particle->Direction.Y *= num10;
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			// Rate factor: the size moves from its start to its end over exactly LifeTime seconds.
			float num11 = 1f / particle->LifeTime;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * num6 - particle->SizeX) * num11;
		}
	}
}
