/*
 * Simulates a particle layer whose particles move under gravity alone and animate blue, alpha,
 * rotation, horizontal size and a frame counter. Update steps and compacts the live particles in
 * the layer's byte buffer, then spawns new ones per emitter context from accumulated seconds,
 * limited by the emitter's particle limit and the layer's capacity. Each new particle is filled by
 * InitParticle and then aged by StepParticle over the remaining frame time before it counts as
 * live.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Particles;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
	using Particle = Particle5701640;

	public class LayerUpdater5701816 : LayerUpdater
	{
		public override int ParticleSize
		{
			// This gives the size of one slot in the layer's particle byte buffer.
			get { return Marshal.SizeOf(typeof (Particle)); }
		}


		public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			// Incoming frame time is in milliseconds; 33 becomes 0.033 s.
			float timeInSeconds = frameTime * 0.001f;
			fixed (byte* particles = layer.ParticlesData)
			{
				Particle* lpParticles = (Particle*) particles;
				for (Int32 i = 0; i < layer.ParticlesCount; i++)
				{
					// A dead particle is overwritten by the last live one, and i-- revisits that
					// slot so the moved particle is also stepped; order is not kept.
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
				// This cap keeps ParticlesCount within the slots the layer holds.
				if (particleLimit > layer.Capacity)
					particleLimit = layer.Capacity;

				float emissionRate = emitter.EmissionRate;

				if (emissionRate > 0)
				{
					for (Int32 i = 0; i < layer.EmittersCount; i++)
					{
						float duration = emitter.Duration;
						float elapsedTime = emitterContexts[i].ElapsedTime += timeInSeconds;

						// A Duration of -1 means the context emits forever; otherwise emission
						// stops once ElapsedTime passes Duration.
						if ((duration != -1) && (elapsedTime > duration))
							continue;

						// With rate 0.25 s, a carried 0.2 s and a 0.1 s frame, the total is 0.3,
						// so one particle spawns and 0.05 s carries over.
						float newParticles = emitterContexts[i].EmitCount + timeInSeconds;

						while ((newParticles >= emissionRate) && (layer.ParticlesCount < particleLimit))
						{
							newParticles -= emissionRate;
							InitParticle(random, layer, ref emitterContexts[i].Position, ref origin, ref transform,
								&lpParticles[layer.ParticlesCount]);
							// The new particle ages by the leftover time, here 0.05 s; if that
							// ends its lifetime, the slot is left uncounted for reuse.
							if (StepParticle(emitter, &lpParticles[layer.ParticlesCount], newParticles))
							{
								layer.ParticlesCount++;
							}
						}

						// Reached only when the particle limit is full; the surplus is cut to less
						// than one interval so it cannot burst out later.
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
			if (particle->LifeTime >= 0)
			{
				// No radial or tangential term here: acceleration is gravity only.
				Vector2D acceleration = Vector2D.Zero;

				acceleration.X += description.Gravity.X;
				acceleration.Y += description.Gravity.Y;

				// The velocity is updated first, then the position moves by the new velocity.
				particle->Direction.X += acceleration.X * timeInSeconds;
				particle->Direction.Y += acceleration.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;

				particle->ColorB += particle->DeltaColorB * timeInSeconds;
				particle->ColorA += particle->DeltaColorA * timeInSeconds;
				particle->Rotate += particle->DeltaRotate * timeInSeconds;
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				// Frame advances FrameSpeed units per second, starting from the randomized
				// StartFrame.
				particle->Frame += timeInSeconds * particle->FrameSpeed;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fills every field StepParticle reads; the order of random draws fixes what a seeded
		/// Random yields.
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

			// The offset from origin is transformed by the matrix's A, B, C and D entries with no
			// translation.
			particle->Position.X = transform.A*x + transform.B*y;
			particle->Position.Y = transform.C*x + transform.D*y;

			// 1 - 2r in (-1, 1] spreads each value around its base; the angle is in degrees.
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

			// Lifetime can only grow by its variance, since r is in [0, 1).
			particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance*(float) random.NextDouble();

			// Each delta below equals (end - start) / lifetime; a size of 10 going to 4 over 2 s
			// gives -3 per second.
			float lifeTimeInv = 1/particle->LifeTime;

			ColorF startColor = emitter.StartColor;
			ColorF endColor = emitter.EndColor;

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
			// FrameSpeed has no end value, so the frame advances at a constant random rate.
			particle->FrameSpeed = emitter.FrameSpeed + emitter.FrameSpeedVariance*multiplier;
		}
	}
}
