/*
 * Simulates particles that swirl around the layer origin, each record holding position, velocity,
 * its own radial and tangential acceleration, lifetime, alpha and one size channel. Update steps
 * live particles in the pinned ParticlesData buffer, filling each expired slot with the last
 * record, then each emitter context writes new particles into the free tail while the limit and
 * its accumulated time allow. InitParticle draws every per-particle value from emitter base values
 * and variances in a fixed order of Random calls, and StepParticle turns the stored accelerations
 * into motion each step.
 */
using Evtero.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Evtero.Particles.Emotion
{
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
			float timeInSecond = frameTime * 0.001f;
			fixed (byte* particles = layer.ParticlesData)
			{
				Particle1179720* p = (Particle1179720*)particles;
				for (int i = 0; i < layer.ParticlesCount; i++)
				{
					// The last live record replaces the expired one and i is revisited, so the
					// moved particle is stepped exactly once this frame.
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
				float emissionRate = emitter.EmissionRate;
				if (emissionRate > 0f)
				{
					for (int i = 0; i < layer.EmittersCount; i++)
					{
						float elapsedTime = emitterContexts[i].ElapsedTime + timeInSecond;
						emitterContexts[i].ElapsedTime = elapsedTime;
						// A Duration of -1 keeps the emitter going; otherwise it stops once
						// elapsed time passes Duration.
						if (emitter.Duration == -1f || elapsedTime <= emitter.Duration)
						{
							float emitCounter = emitterContexts[i].EmitCount + timeInSecond;
							// Each release spends one interval of the carried time; the loop also
							// stops when the limit or capacity is reached.
							while (emitCounter >= emissionRate && maxParticles > layer.ParticlesCount)
							{
								emitCounter -= emissionRate;
								this.InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
								// Stepping by the leftover time places the new particle where it
								// would be had it been released on schedule; if its lifetime is
								// already used up, the slot is not counted and is reused.
								if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
								{
									layer.ParticlesCount++;
								}
							}
							if (emitCounter >= emissionRate)
							{
								emitCounter %= emissionRate;
							}
							emitterContexts[i].EmitCount = emitCounter;
						}
					}
				}
			}
		}
		protected unsafe bool StepParticle(Emitter description, Particle1179720* particle, float timeInSeconds)
		{
			particle->LifeTime -= timeInSeconds;
			if (particle->LifeTime >= 0f)
			{
				Vector2D acceleration = Vector2D.Zero;
				// Position is relative to origin, and no radial direction exists at the origin, so
				// a particle sitting there gets no acceleration.
				if (particle->Position.X != 0f || particle->Position.Y != 0f)
				{
					Vector2D radial;
					Vector2D.Normalize(ref particle->Position, out radial);
					// This vector is perpendicular to the radial one: radial (1, 0) gives (0, -1),
					// so a positive TangentialAccel turns the particle one way around the origin.
					Vector2D tangential = new Vector2D(radial.Y, -radial.X);
					radial.X *= particle->RadialAccel;
					radial.Y *= particle->RadialAccel;
					tangential.X *= particle->TangentialAccel;
					tangential.Y *= particle->TangentialAccel;
					// Radial and tangential parts, each scaled by the particle's own strength, are
					// added into one acceleration.
					acceleration.X = radial.X + tangential.X;
					acceleration.Y = radial.Y + tangential.Y;
				}
				// Velocity is updated before position, so the acceleration of this step already
				// moves the particle.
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
		protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1179720* particle)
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
			random2 = (1f - (float)random.NextDouble() * 2f);
			float angle = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance * random2);
			float cos = MathHelper.Cos(angle);
			float sin = MathHelper.Sin(angle);
			particle->Direction.X = transform.A * cos + transform.B * sin;
			particle->Direction.Y = transform.C * cos + transform.D * sin;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// Each acceleration is drawn once per particle and stays fixed for its life.
			particle->RadialAccel = emitter.RadialAccel + emitter.RadialAccelVariance * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->TangentialAccel = emitter.TangentialAccel + emitter.TangentialAccelVariance * random2;
			// NextDouble is in [0, 1), so lifetime falls between LifeTime and LifeTime plus its
			// variance.
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
			float oneOverLifeTime = 1f / particle->LifeTime;
			ColorF startColor = emitter.StartColor;
			ColorF endColor = emitter.EndColor;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->ColorA = startColor.A + emitter.StartColorVariance.A * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// Alpha gets a per-second rate that brings it to the varied end alpha as lifetime
			// reaches zero.
			particle->DeltaColorA = (endColor.A + emitter.EndColorVariance.A * random2 - particle->ColorA) * oneOverLifeTime;
			random2 = (1f - (float)random.NextDouble() * 2f);
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * random2;
			random2 = (1f - (float)random.NextDouble() * 2f);
			// Size gets the same kind of rate: start 4, end 12 and lifetime 2 give 4 per second.
			particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
		}
	}
}
