/*
 * Drives the fullest particle layer here: each particle animates all four color channels,
 * rotation, horizontal size and a frame counter, and moves under radial, tangential and gravity
 * acceleration. Update first steps the particles in the layer's byte buffer and compacts out the
 * dead, keeping live particles in slots 0 to ParticlesCount - 1. It then turns each emitter
 * context's accumulated seconds into new particles, filling each with InitParticle and aging it
 * over the remaining frame time with StepParticle. InitParticle draws every random start and end
 * value around the shared Emitter settings, and StepParticle then applies the resulting fixed
 * per-second deltas.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Particles;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
	using Particle = Particle5750856;

	public class LayerUpdater5751032 : LayerUpdater
	{
		public override int ParticleSize
		{
			// This stride lets Update read the layer's byte array as consecutive particle structs.
			get { return Marshal.SizeOf(typeof (Particle)); }
		}


		public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			// frameTime is taken in milliseconds; 50 becomes 0.05 s.
			float timeInSeconds = frameTime * 0.001f;
			// The buffer stays pinned only inside this block, so no particle pointer may be kept
			// after Update returns.
			fixed (byte* particles = layer.ParticlesData)
			{
				Particle* lpParticles = (Particle*) particles;
				for (Int32 i = 0; i < layer.ParticlesCount; i++)
				{
					// The last live particle fills a dead slot and i-- steps it in the same pass.
					// For example, with 4 live and slot 1 dead, slot 3 moves to 1 and the count
					// drops to 3.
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
				// Without this cap, a ParticleLimit larger than Capacity would let the spawn loop
				// index past the held slots.
				if (particleLimit > layer.Capacity)
					particleLimit = layer.Capacity;

				float emissionRate = emitter.EmissionRate;

				// A rate of zero or less disables spawning and the modulo below.
				if (emissionRate > 0)
				{
					for (Int32 i = 0; i < layer.EmittersCount; i++)
					{
						float duration = emitter.Duration;
						// ElapsedTime keeps accumulating after Duration passes, so a finite
						// context stays silent; -1 disables the check.
						float elapsedTime = emitterContexts[i].ElapsedTime += timeInSeconds;

						if ((duration != -1) && (elapsedTime > duration))
							continue;

						// Seconds accumulate, and each full emissionRate spawns one particle: a
						// rate of 0.05 s with a 0.12 s total yields two particles and keeps 0.02
						// s.
						float newParticles = emitterContexts[i].EmitCount + timeInSeconds;

						while ((newParticles >= emissionRate) && (layer.ParticlesCount < particleLimit))
						{
							newParticles -= emissionRate;
							InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform,
								&lpParticles[layer.ParticlesCount]);
							// Aging by the leftover time (0.07 s, then 0.02 s in that example)
							// staggers particles spawned in the same frame; if one is already
							// dead, its slot is not counted.
							if (StepParticle(emitter, &lpParticles[layer.ParticlesCount], newParticles))
							{
								layer.ParticlesCount++;
							}
						}

						// The limit stopped spawning early, so the surplus is reduced modulo the
						// interval: 0.12 with rate 0.05 becomes 0.02.
						if (newParticles >= emissionRate)
						{
							newParticles %= emissionRate;
						}

						emitterContexts[i].EmitCount = newParticles;
					}
				}
			}
		}


		protected unsafe bool StepParticle(Emitter description, Particle* particle, float timeInSeconds)
		{
			particle->LifeTime -= timeInSeconds;
			// A lifetime that lands exactly on zero still counts as alive for this step.
			if (particle->LifeTime >= 0)
			{
				Vector2D acceleration = Vector2D.Zero;

				// At exactly zero offset there is no direction to normalize, so only gravity
				// applies.
				if (particle->Position.X != 0 || particle->Position.Y != 0)
				{
					Vector2D position;
					Vector2D.Normalize(ref particle->Position, out position);
					// The quarter-turned direction makes tangential acceleration circle the
					// origin.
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

				// Velocity is updated before position in each step.
				particle->Direction.X += acceleration.X * timeInSeconds;
				particle->Direction.Y += acceleration.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;

				particle->ColorR += particle->DeltaColorR * timeInSeconds;
				particle->ColorG += particle->DeltaColorG * timeInSeconds;
				particle->ColorB += particle->DeltaColorB * timeInSeconds;
				particle->ColorA += particle->DeltaColorA * timeInSeconds;
				particle->Rotate += particle->DeltaRotate * timeInSeconds;
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				// Frame moves at a constant per-particle FrameSpeed; it has no end value.
				particle->Frame += timeInSeconds * particle->FrameSpeed;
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
			float valueX = emitter.PositionVariance.X*(multiplierX*2 - 1);
			float x = valueX + emitter.EmitterPosition.X - origin.X;

			float multiplierY = (float) random.NextDouble();
			float valueY = emitter.PositionVariance.Y*(multiplierY*2 - 1);
			float y = valueY + emitter.EmitterPosition.Y - origin.Y;

			// The offset from origin gets the matrix's A, B, C and D entries with no translation
			// added; StepParticle's radial terms measure from this zero.
			particle->Position.X = transform.A*x + transform.B*y;
			particle->Position.Y = transform.C*x + transform.D*y;

			// 1 - 2r lies in (-1, 1], giving a symmetric spread around each base value below.
			float multiplier = 1 - (float) random.NextDouble()*2;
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

			// Variance here only lengthens the lifetime, because r is in [0, 1).
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance*(float) random.NextDouble();

			// All deltas divide by this lifetime: red 0.2 to 1 over 4 s gives 0.2 per second.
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
			particle->ColorB = startColor.B + emitter.StartColorVariance.B*multiplier;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->DeltaColorB = ((endColor.B + emitter.EndColorVariance.B*multiplier) - particle->ColorB)*lifeTimeInv;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->ColorA = startColor.A + emitter.StartColorVariance.A*multiplier;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->DeltaColorA = ((endColor.A + emitter.EndColorVariance.A*multiplier) - particle->ColorA)*lifeTimeInv;

			multiplier = 1 - (float) random.NextDouble()*2;
			particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X*multiplier;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->DeltaSizeX = ((emitter.EndSize.X + emitter.EndSizeVariance.X*multiplier) - particle->SizeX)*lifeTimeInv;

			multiplier = 1 - (float) random.NextDouble()*2;
			particle->Rotate = emitter.StartRotate + emitter.StartRotateVariance*multiplier;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->DeltaRotate =
				((emitter.EndRotate + emitter.EndRotateVariance*multiplier) - particle->Rotate)*lifeTimeInv;

			multiplier = 1 - (float) random.NextDouble()*2;
			particle->Frame = emitter.StartFrame + emitter.StartFrameVariance*multiplier;
			multiplier = 1 - (float) random.NextDouble()*2;
			particle->FrameSpeed = emitter.FrameSpeed + emitter.FrameSpeedVariance*multiplier;
		}
	}
}
