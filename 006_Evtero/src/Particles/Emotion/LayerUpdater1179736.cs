using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Updates a layer of Particle1179720 records: radial and tangential acceleration around the
	/// local origin, alpha and size.
	/// </summary>
	public class LayerUpdater1179736 : LayerUpdater
	{
		public override int ParticleSize
		{
			get
			{
				return Marshal.SizeOf(typeof(Particle1179720));
			}
		}
		public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			// Frame time arrives in milliseconds.
			float num = frameTime * 0.001f;
			fixed (byte* ptr = layer.ParticlesData)
			{
				Particle1179720* ptr2 = (Particle1179720*)ptr;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					if (!this.StepParticle(layer.Emitter, &ptr2[i], num))
					{
						// Swap-remove: the last particle fills the gap.
						layer.ParticlesCount--;
						ptr2[i] = ptr2[layer.ParticlesCount];
						// Revisit slot i so the moved particle is not skipped.
						i--;
					}
				}
				Emitter emitter = layer.Emitter;
				EmitterContext[] emitterContexts = layer.EmitterContexts;
				uint num2 = (uint)emitter.ParticleLimit;
				// Clamp to capacity so writes stay inside ParticlesData.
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
						// -1 duration means emit without end.
						if (emitter.Duration == -1f || num4 <= emitter.Duration)
						{
							float num5 = emitterContexts[i].EmitCount + num;
							// Stops when either the time runs out or the particle limit is
							// reached.
							while (num5 >= emissionRate && (long)(ulong)num2 > layer.ParticlesCount)
							{
								num5 -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &ptr2[layer.ParticlesCount]);
								// The spawn is aged by the remaining fraction to spread out spawn
								// times.
								if (this.StepParticle(emitter, &ptr2[layer.ParticlesCount], num5))
								{
									layer.ParticlesCount++;
								}
							}
							if (num5 >= emissionRate)
							{
								// Only hit when the limit is full; the surplus time is dropped
								// below one interval.
								num5 %= emissionRate;
							}
							emitterContexts[i].EmitCount = num5;
						}
					}
				}
			}
		}
		/// <summary>
		/// Radial/tangential step; returns false once the particle has expired.
		/// </summary>
		protected unsafe bool StepParticle(Emitter description, Particle1179720* particle, float timeInSeconds)
		{
			Particle1179720* ptr = particle;
			ptr->LifeTime -= timeInSeconds;
			if (ptr->LifeTime >= 0f)
			{
				Vector2D zero = Vector2D.Zero;
				// At the origin there is no direction to normalize, so no acceleration is applied.
				if (particle->Position.X != 0f || particle->Position.Y != 0f)
				{
					Vector2D vector2D;
					Vector2D.Normalize(ref particle->Position, out vector2D);
					// Perpendicular (y, -x) to the radial unit vector; for (1,0) it gives (0,-1).
					Vector2D vector2D2 = new Vector2D(vector2D.Y, -vector2D.X);
					vector2D.X *= particle->RadialAccel;
					vector2D.Y *= particle->RadialAccel;
					vector2D2.X *= particle->TangentialAccel;
					vector2D2.Y *= particle->TangentialAccel;
					zero.X = vector2D.X + vector2D2.X;
					zero.Y = vector2D.Y + vector2D2.Y;
				}
				// The acceleration goes into velocity before position is moved.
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
		protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1179720* particle)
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
			// Position is relative to origin, which is the point radial pull acts around.
			particle->Position.X = transform.A * num3 + transform.B * num6;
			particle->Position.Y = transform.C * num3 + transform.D * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			float num7 = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance * num6);
			float num8 = MathHelper.Cos(num7);
			float num9 = MathHelper.Sin(num7);
			particle->Direction.X = transform.A * num8 + transform.B * num9;
			particle->Direction.Y = transform.C * num8 + transform.D * num9;
			num6 = (1f - (float)random.NextDouble() * 2f);
			// Each particle keeps its own randomized accelerations for its whole life.
			particle->RadialAccel = emitter.RadialAccel + emitter.RadialAccelVariance * num6;
			num6 = (1f - (float)random.NextDouble() * 2f);
			particle->TangentialAccel = emitter.TangentialAccel + emitter.TangentialAccelVariance * num6;
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			// 1/LifeTime spreads the alpha and size change evenly over the lifetime.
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
