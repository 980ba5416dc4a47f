/*
 * Advances one layer of particles per frame and spawns new ones. Update first steps each live
 * particle with StepParticle and removes the dead ones, then turns each emitter context's
 * accumulated time into new particles through InitParticle followed by an immediate StepParticle.
 * Particles live as raw structs in the layer's byte buffer, and ParticlesCount marks how many
 * leading slots are live. Motion combines radial, tangential and gravity acceleration, while
 * green, blue, alpha and horizontal size move linearly toward their end values.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Particles;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
	using Particle = Particle1278024;

	public class LayerUpdater1278200 : LayerUpdater
	{
		public override int ParticleSize
		{
			// Update reads layer.ParticlesData as consecutive particle structs of this many bytes.
			get { return Marshal.SizeOf(typeof (Particle)); }
		}


		public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			// frameTime is scaled by 0.001, so 16 (milliseconds) becomes 0.016 seconds; every rate
			// below is per second.
			float timeInSeconds = frameTime * 0.001f;
			// Pinning keeps the array in place while raw pointers into it are in use.
			fixed (byte* particles = layer.ParticlesData)
			{
				Particle* lpParticles = (Particle*) particles;
				for (Int32 i = 0; i < layer.ParticlesCount; i++)
				{
					// A dead particle is overwritten by the last live one, and i is decremented so
					// the moved particle is stepped in this same pass. With 3 live and slot 0
					// dead, slot 2 moves to 0, the count becomes 2 and slot 0 is checked again.
					// Particle order is not kept.
					if (!StepParticle(layer.Emitter, &lpParticles[i], timeInSeconds))
					{
						layer.ParticlesCount--;
						lpParticles[i] = lpParticles[layer.ParticlesCount];
						i--;
					}
				}

				Emitter emitter = layer.Emitter;
				EmitterContext[] emitterContexts = layer.EmitterContexts;
				// Clamping to Capacity keeps the spawn loop from writing past the slots the layer
				// holds.
				uint particleLimit = (uint)emitter.ParticleLimit;
				if (particleLimit > layer.Capacity)
					particleLimit = layer.Capacity;

				float emissionRate = emitter.EmissionRate;

				if (emissionRate > 0)
				{
					for (Int32 i = 0; i < layer.EmittersCount; i++)
					{
						float duration = emitter.Duration;
						float elapsedTime = emitterContexts[i].ElapsedTime += timeInSeconds;

						if ((duration != -1) && (elapsedTime > duration))
							continue;

						// EmitCount carries leftover seconds between frames, and each emissionRate
						// seconds of it yields one particle. With rate 0.1, leftover 0.05 and a
						// 0.16 s frame, the total is 0.21, so two particles spawn and 0.01 carries
						// over.
						float newParticles = emitterContexts[i].EmitCount + timeInSeconds;

						while ((newParticles >= emissionRate) && (layer.ParticlesCount < particleLimit))
						{
							newParticles -= emissionRate;
							InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform,
								&lpParticles[layer.ParticlesCount]);
							// The new particle is aged by the time left after its own spawn point,
							// so in that example the first ages 0.11 s and the second 0.01 s. If
							// this already ends its lifetime, the count is not raised and the next
							// spawn reuses the slot.
							if (StepParticle(emitter, &lpParticles[layer.ParticlesCount], newParticles))
							{
								layer.ParticlesCount++;
							}
						}

						// Only reached when the limit stopped the loop; the backlog is cut below
						// one interval, so 0.35 with rate 0.1 becomes 0.05.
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
			// A particle whose lifetime lands exactly on zero survives this step; false tells
			// Update to remove it.
			particle->LifeTime -= timeInSeconds;
			if (particle->LifeTime >= 0)
			{
				Vector2D acceleration = Vector2D.Zero;

				// A particle at exactly zero has no direction to normalize, so it gets gravity
				// only.
				if (particle->Position.X != 0 || particle->Position.Y != 0)
				{
					Vector2D position;
					Vector2D.Normalize(ref particle->Position, out position);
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

				// Velocity changes before position, so the position moves with this step's new
				// velocity.
				particle->Direction.X += acceleration.X*timeInSeconds;
				particle->Direction.Y += acceleration.Y*timeInSeconds;
				particle->Position.X += particle->Direction.X*timeInSeconds;
				particle->Position.Y += particle->Direction.Y*timeInSeconds;

				particle->ColorG += particle->DeltaColorG*timeInSeconds;
				particle->ColorB += particle->DeltaColorB*timeInSeconds;
				particle->ColorA += particle->DeltaColorA*timeInSeconds;

				particle->SizeX += particle->DeltaSizeX*timeInSeconds;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Draws random numbers in a fixed order, so reordering the draws changes what a seeded
		/// Random produces.
		/// </summary>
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

			// Only the matrix's A, B, C and D entries are applied, so the offset from origin is
			// rotated or scaled with no translation added.
			particle->Position.X = transform.A*x + transform.B*y;
			particle->Position.Y = transform.C*x + transform.D*y;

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

			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance*(float) random.NextDouble();

			// Each delta below is (end - start) / lifetime. For example, alpha 1 to 0 over 2 s
			// gives -0.5 per second.
			float lifeTimeInv = 1/particle->LifeTime;

			ColorF startColor = emitter.StartColor;
			ColorF endColor = emitter.EndColor;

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
		}
	}
}
