/*
 * Ages and emits particles stored as Particle1245192 records in a layer's byte buffer, tracking
 * position, velocity, lifetime, blue, alpha and horizontal size. Update pins the buffer, steps
 * live particles and drops expired ones. Each EmitterContext then emits at the Emitter's rate
 * through InitParticle, and every newborn gets one step by the time left over. The per-context
 * ElapsedTime and EmitCount persist across calls.
 */
using System;
using Evtero.Utils;

namespace Evtero.Particles.Emotion 
{
	public unsafe class LayerUpdater1245368 : LayerUpdater 
	{
		public override int ParticleSize 
		{
			get { return System.Runtime.InteropServices.Marshal.SizeOf (typeof (Particle1245192)); }
		}
		
		public override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) 
		{
            // Milliseconds become seconds here; a 20 ms frame yields 0.02.
            float timeInSeconds = frameTime * 0.001f;

            // The pin keeps the buffer in place, so every particle pointer is valid only inside
            // this block.
            fixed (byte *pointer = layer.ParticlesData) 
            {
                Particle1245192 *particles = (Particle1245192*)pointer;
                for (int i = 0; i < layer.ParticlesCount; ++ i)
                {
                    // Expired slots are filled from the tail and i is decremented so the moved
                    // particle is not skipped.
                    if (!StepParticle(layer.Emitter, particles + i, timeInSeconds))
                    {
                        layer.ParticlesCount--;
                        particles[i] = particles[layer.ParticlesCount];
                        i--;
                    }
                }
                Emitter emitter = layer.Emitter;
                EmitterContext[] emitterContexts = layer.EmitterContexts;
                uint particleLimit = (uint)emitter.ParticleLimit;
                // The emitter's limit is capped by the buffer capacity so new records never land
                // past its end.
                if (particleLimit > layer.Capacity) particleLimit = layer.Capacity;
                float emissionRate = emitter.EmissionRate;
                // !(x > 0) also rejects NaN; emission is skipped but aging has already happened.
                if (!(emissionRate > 0)) return;
                for (int e = 0; e < layer.EmittersCount; e++) 
                {
                    // ElapsedTime keeps growing even after the duration has passed.
                    float elapsed = (emitterContexts[e].ElapsedTime += timeInSeconds);
                    // A Duration of -1 means endless emission; otherwise emission stops once the
                    // elapsed time exceeds Duration.
                    if (emitter.Duration == -1 || elapsed <= emitter.Duration) 
                    {
                        // Carry plus frame time counts seconds owed: rate 0.1 and 0.25 owed give
                        // two particles and 0.05 kept.
                        float emitCount = emitterContexts[e].EmitCount + timeInSeconds;
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particleLimit))
                        {
                            emitCount -= emissionRate;
                             InitParticle(random, layer, ref emitterContexts [e].Position, ref origin, ref transform, particles + layer.ParticlesCount);
                            // The step uses the remainder so the particle has aged as if it had
                            // been emitted that much earlier. A false result leaves the count
                            // unchanged, so the slot is reused.
                            if (StepParticle (emitter, particles + layer.ParticlesCount, emitCount)) 
                            {
                                layer.ParticlesCount++;
                            }
                        }
                        // The modulo drops a backlog left when the limit was hit, avoiding a later
                        // burst.
                        emitterContexts[e].EmitCount = (emitCount < emissionRate) ? emitCount : emitCount % emissionRate;
                    }
                }
            }
        }
        
		/// <summary>
		/// Lifetime is consumed first, and only a negative value expires the particle; velocity
		/// takes gravity before it moves the position.
		/// </summary>
		protected bool StepParticle(Emitter description, Particle1245192 *particle, float timeInSeconds) 
		{
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime < 0) 
                return false;

            Vector2D acceleration = Vector2D.Zero;

			acceleration.X += description.Gravity.X;
			acceleration.Y += description.Gravity.Y;				

			particle->Direction.X += acceleration.X * timeInSeconds;
			particle->Direction.Y += acceleration.Y * timeInSeconds;
			
			particle->Position.X += particle->Direction.X * timeInSeconds;
			particle->Position.Y += particle->Direction.Y * timeInSeconds;

			// Blue, alpha and SizeX move linearly by the per-second deltas that InitParticle sets.
			particle->ColorB += particle->DeltaColorB * timeInSeconds;

			particle->ColorA += particle->DeltaColorA * timeInSeconds;

			particle->SizeX += particle->DeltaSizeX * timeInSeconds;

			return true;
		}

		/// <summary>
		/// Random draws occur in a fixed order, so with a seeded Random, reordering these steps
		/// changes every particle produced.
		/// </summary>
		protected void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1245192* particle) 
		{
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;
			
			Emitter description = layer.Emitter;
			
			float r = (float)random.NextDouble ();
			float pX = description.PositionVariance.X * (r * 2 - 1);
			float x = pX + description.EmitterPosition.X - origin.X;
			r = (float)random.NextDouble ();
			float pY = description.PositionVariance.Y * (r * 2 - 1);
			float y = pY + description.EmitterPosition.Y - origin.Y;
			// The jittered offset from origin passes through the matrix's A, B, C and D only, with
			// no translation.
			particle->Position.X = (transform.A * x) + (transform.B * y);
			particle->Position.Y = (transform.C * x) + (transform.D * y);

			// 1 - 2 * NextDouble lies in (-1, 1], so the angle varies by AngleVariance degrees
			// either way; the unit direction is then transformed like the position.
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			float aA = description.Angle + description.AngleVariance * r;
			float angle = MathHelper.ToRadians (aA);
			float cos = MathHelper.Cos (angle);
			float sin = MathHelper.Sin (angle);
			particle->Direction.X = (transform.A * cos) + (transform.B * sin);
			particle->Direction.Y = (transform.C * cos) + (transform.D * sin);

			// Speed is applied after the transform, so the final speed also includes the matrix's
			// scale.
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			float speed = description.Speed + description.SpeedVariance * r;
			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;

			// Only the positive side of LifeTimeVariance is used.
			particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble ();

			// The deltas are divided by lifetime so end values are met when the particle dies:
			// blue from 0.2 to 1.0 over 4 s gives 0.2 per second.
			float inverseLifeTime = 1.0f / particle->LifeTime;

			ColorF start = description.StartColor;
			ColorF end = description.EndColor;

			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->ColorB = start.B + description.StartColorVariance.B * r;
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->DeltaColorB = (end.B + description.EndColorVariance.B * r - particle->ColorB) * inverseLifeTime;

			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->ColorA = start.A + description.StartColorVariance.A * r;
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->DeltaColorA = (end.A + description.EndColorVariance.A * r - particle->ColorA) * inverseLifeTime;

			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * r;

			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * r - particle->SizeX) * inverseLifeTime;
		}

	}
}
