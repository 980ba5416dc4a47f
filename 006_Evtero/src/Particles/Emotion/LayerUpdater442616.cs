/*
 * Runs a particle layer each frame. Update steps and compacts the live particles, then spawns new
 * ones per emitter context from accumulated time, and ages each new particle by its leftover time
 * in the same frame. StepParticle moves particles under radial, tangential and gravity
 * acceleration, and fades red, green and alpha and turns the rotation linearly. InitParticle
 * randomizes every per-particle value around the shared Emitter settings, so the two methods must
 * agree on which fields exist and are animated.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Particles;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
	using Particle = Particle442440;

	public class LayerUpdater442616 : LayerUpdater
	{
		public override int ParticleSize
		{
			// This is the byte stride used to view the layer's byte buffer as an array of particle
			// structs.
			get { return Marshal.SizeOf(typeof (Particle)); }
		}


		public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			// Milliseconds to seconds: a 20 ms frame becomes 0.02 s.
			float timeInSeconds = frameTime * 0.001f;
			fixed (byte* particles = layer.ParticlesData)
			{
				Particle* lpParticles = (Particle*) particles;
				for (Int32 i = 0; i < layer.ParticlesCount; i++)
				{
					// Swap-with-last removal: the count shrinks, the last particle fills slot i,
					// and i-- makes the loop step that moved particle too.
					if (!StepParticle(layer.Emitter, &lpParticles[i], timeInSeconds))
					{
						layer.ParticlesCount--;
						lpParticles[i] = lpParticles[layer.ParticlesCount];
						i--;
					}
				}

				Emitter emitter = layer.Emitter;
				EmitterContext[] emitterContexts = layer.EmitterContexts;
				uint particleLimit = (uint)emitter.ParticleLimit;
				if (particleLimit > layer.Capacity)
					particleLimit = layer.Capacity;

				float emissionRate = emitter.EmissionRate;

				// A rate of zero or less turns emission off and also keeps the modulo below from
				// dividing by zero.
				if (emissionRate > 0)
				{
					for (Int32 i = 0; i < layer.EmittersCount; i++)
					{
						float duration = emitter.Duration;
						// Elapsed time keeps growing after a finite duration passes, so that
						// context stays stopped; a Duration of -1 means emission never stops.
						float elapsedTime = emitterContexts[i].ElapsedTime += timeInSeconds;

						if ((duration != -1) && (elapsedTime > duration))
							continue;

						float newParticles = emitterContexts[i].EmitCount + timeInSeconds;

						// emissionRate works here as seconds per particle, and the loop also halts
						// once the clamped limit is full.
						while ((newParticles >= emissionRate) && (layer.ParticlesCount < particleLimit))
						{
							newParticles -= emissionRate;
							InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform,
								&lpParticles[layer.ParticlesCount]);
							// Stepping by the remaining time places the particle where it would be
							// had it spawned at its exact moment within the frame.
							if (StepParticle(emitter, &lpParticles[layer.ParticlesCount], newParticles))
							{
								layer.ParticlesCount++;
							}
						}

						if (newParticles >= emissionRate)
						{
							newParticles %= emissionRate;
						}

						// Storing the remainder keeps fractional time, so with a rate of 0.3 s and
						// 0.1 s frames a particle spawns every third frame.
						emitterContexts[i].EmitCount = newParticles;
					}
				}
			}
		}


		protected unsafe bool StepParticle(Emitter description, Particle* particle, float timeInSeconds)
		{
			particle->LifeTime -= timeInSeconds;
			// Lifetime counts down in seconds; once it is negative the particle is dropped.
			if (particle->LifeTime >= 0)
			{
				Vector2D acceleration = Vector2D.Zero;

				if (particle->Position.X != 0 || particle->Position.Y != 0)
				{
					Vector2D position;
					Vector2D.Normalize(ref particle->Position, out position);
					// (y, -x) is the normalized position turned a quarter turn, so tangential
					// acceleration circles the origin while radial acceleration pushes along the
					// line from it.
					Vector2D tangent = new Vector2D(position.Y, -position.X);

					position.X *= particle->RadialAccel;
					position.Y *= particle->RadialAccel;

					tangent.X *= particle->TangentialAccel;
					tangent.Y *= particle->TangentialAccel;

					acceleration.X = position.X + tangent.X;
					acceleration.Y = position.Y + tangent.Y;
				}

				acceleration.X += description.Gravity.X;
				acceleration.Y += description.Gravity.Y;

				// Velocity updates before position, so position uses the new velocity.
				particle->Direction.X += acceleration.X * timeInSeconds;
				particle->Direction.Y += acceleration.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;

				particle->ColorR += particle->DeltaColorR * timeInSeconds;
				particle->ColorG += particle->DeltaColorG * timeInSeconds;
				particle->ColorA += particle->DeltaColorA * timeInSeconds;
				// Rotate advances by its per-second delta and reaches the drawn end value as
				// lifetime reaches zero.
				particle->Rotate += particle->DeltaRotate * timeInSeconds;
				return true;
			}
			return false;
		}

		protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle* particle)
		{
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;

			Emitter emitter = layer.Emitter;

			float multiplierX = (float) random.NextDouble();
			// 2r - 1 lies in [-1, 1), giving a symmetric offset of up to PositionVariance on each
			// axis.
			float valueX = emitter.PositionVariance.X*(multiplierX*2 - 1);
			float x = valueX + emitter.EmitterPosition.X - origin.X;

			float multiplierY = (float) random.NextDouble();
			float valueY = emitter.PositionVariance.Y*(multiplierY*2 - 1);
			float y = valueY + emitter.EmitterPosition.Y - origin.Y;

			particle->Position.X = transform.A*x + transform.B*y;
			particle->Position.Y = transform.C*x + transform.D*y;

			// 1 - 2r lies in (-1, 1], and this form spreads each value below around its base.
			float multiplier = 1 - (float) random.NextDouble()*2;
			// Angle and its variance are in degrees; the unit vector goes through the same matrix
			// as the position and is then scaled by speed.
			float angle = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance*multiplier);
			float cosAngle = Utils.MathHelper.Cos(angle);
			float sinAngle = Utils.MathHelper.Sin(angle);

			particle->Direction.X = transform.A*cosAngle + transform.B*sinAngle;
			particle->Direction.Y = transform.C*cosAngle + transform.D*sinAngle;

			multiplier = 1 - (float) random.NextDouble()*2;
			float speed = emitter.Speed + emitter.SpeedVariance*multiplier;

			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;

			multiplier = 1 - (float) random.NextDouble()*2;
			particle->RadialAccel = emitter.RadialAccel + emitter.RadialAccelVariance*multiplier;

			multiplier = 1 - (float) random.NextDouble()*2;
			particle->TangentialAccel = emitter.TangentialAccel + emitter.TangentialAccelVariance*multiplier;

			// Lifetime variance only adds: with LifeTime 1 and variance 0.5 the result lies in [1,
			// 1.5).
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance*(float) random.NextDouble();

			// Every delta below divides by this lifetime, so a start of 0 and an end of 90 over 3
			// s turns at 30 per second.
			float lifeTimeInv = 1/particle->LifeTime;

			ColorF startColor = emitter.StartColor;
			ColorF endColor = emitter.EndColor;

			multiplier = 1 - (float) random.NextDouble()*2;
			particle->ColorR = startColor.R + emitter.StartColorVariance.R*multiplier;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->DeltaColorR = ((endColor.R + emitter.EndColorVariance.R*multiplier) - particle->ColorR)*lifeTimeInv;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->ColorG = startColor.G + emitter.StartColorVariance.G*multiplier;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->DeltaColorG = ((endColor.G + emitter.EndColorVariance.G*multiplier) - particle->ColorG)*lifeTimeInv;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->ColorA = startColor.A + emitter.StartColorVariance.A*multiplier;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->DeltaColorA = ((endColor.A + emitter.EndColorVariance.A*multiplier) - particle->ColorA)*lifeTimeInv;

			multiplier = 1 - (float) random.NextDouble()*2;
			particle->Rotate = emitter.StartRotate + emitter.StartRotateVariance*multiplier;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->DeltaRotate =
				((emitter.EndRotate + emitter.EndRotateVariance*multiplier) - particle->Rotate)*lifeTimeInv;
		}
	}
}
