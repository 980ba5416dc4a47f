/*
 * Simulates one layer of Particle1261576 records that hold position, velocity, lifetime, red,
 * blue, alpha and horizontal size, stored in the layer's raw byte buffer. Update ages every live
 * particle through StepParticle, compacting expired ones out, then has each EmitterContext spawn
 * records via InitParticle and advance each once by its leftover time. Gravity is not applied
 * here, so particles keep the velocity they were born with.
 */
using System;
using Evtero.Utils;

namespace Evtero.Particles.Emotion 
{
	public unsafe class LayerUpdater1261624 : LayerUpdater 
	{
		/// <summary>
		/// Bytes per record in ParticlesData; this must match the struct behind the pointer casts.
		/// </summary>
		public override int ParticleSize 
		{
			get { return System.Runtime.InteropServices.Marshal.SizeOf (typeof (Particle1261576)); }
		}
		
		public override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) 
		{
            // Converts milliseconds to seconds, so 33 ms becomes 0.033.
            float timeInSeconds = frameTime * 0.001f;

            // The pointers below are valid only while this block keeps the buffer pinned.
            fixed (byte *pointer = layer.ParticlesData) 
            {
                Particle1261576 *particles = (Particle1261576*)pointer;
                for (int i = 0; i < layer.ParticlesCount; ++ i)
                {
                    // Dead records are overwritten by the last live one and the count shrinks,
                    // which breaks order; i-- revisits the same slot.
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
                // The capacity cap keeps new records inside the buffer whatever the emitter limit
                // says.
                if (particleLimit > layer.Capacity) particleLimit = layer.Capacity;
                float emissionRate = emitter.EmissionRate;
                // No emission at all for a zero, negative or NaN rate; existing particles are
                // already stepped.
                if (!(emissionRate > 0)) return;
                for (int e = 0; e < layer.EmittersCount; e++) 
                {
                    float elapsed = (emitterContexts[e].ElapsedTime += timeInSeconds);
                    // A Duration of -1 emits forever; otherwise a context stops once ElapsedTime
                    // exceeds Duration.
                    if (emitter.Duration == -1 || elapsed <= emitter.Duration) 
                    {
                        // EmitCount is owed time and the rate is the interval per particle: 0.03
                        // carried plus 0.05 with rate 0.04 yields two particles and 0 left.
                        float emitCount = emitterContexts[e].EmitCount + timeInSeconds;
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particleLimit))
                        {
                            emitCount -= emissionRate;
                            InitParticle(random, layer, ref emitterContexts [e].Position, ref origin, ref transform, particles + layer.ParticlesCount);
                            // The leftover step back-dates the newborn within the frame; if it
                            // already expired, the slot is simply not counted.
                            if (StepParticle (emitter, particles + layer.ParticlesCount, emitCount)) 
                            {
                                layer.ParticlesCount++;
                            }
                        }
                        // When the limit cut the loop short, whole intervals are discarded, so
                        // 0.35 with rate 0.1 becomes 0.05.
                        emitterContexts[e].EmitCount = (emitCount < emissionRate) ? emitCount : emitCount % emissionRate;
                    }
                }
            }
        }
        
		/// <summary>
		/// Returns false once lifetime turns negative, while zero still survives.
		/// </summary>
		protected bool StepParticle(Emitter description, Particle1261576 *particle, float timeInSeconds) 
		{
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime < 0) 
                return false;

            // Acceleration stays zero here, so Direction never changes and motion is at constant
            // velocity.
            Vector2D acceleration = Vector2D.Zero;


			particle->Direction.X += acceleration.X * timeInSeconds;
			particle->Direction.Y += acceleration.Y * timeInSeconds;
			
			particle->Position.X += particle->Direction.X * timeInSeconds;
			particle->Position.Y += particle->Direction.Y * timeInSeconds;

			// Red, blue, alpha and SizeX change linearly at the per-second rates that InitParticle
			// sets.
			particle->ColorR += particle->DeltaColorR * timeInSeconds;

			particle->ColorB += particle->DeltaColorB * timeInSeconds;

			particle->ColorA += particle->DeltaColorA * timeInSeconds;

			particle->SizeX += particle->DeltaSizeX * timeInSeconds;

			return true;
		}

		/// <summary>
		/// Draws from random in a fixed order; reordering these steps changes the output for a
		/// given seed.
		/// </summary>
		protected void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1261576* particle) 
		{
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;
			
			Emitter description = layer.Emitter;
			
			float r = (float)random.NextDouble ();
			// NextDouble remapped to [-1, 1) spreads spawn points by up to PositionVariance on
			// each axis, relative to origin.
			float pX = description.PositionVariance.X * (r * 2 - 1);
			float x = pX + description.EmitterPosition.X - origin.X;
			r = (float)random.NextDouble ();
			float pY = description.PositionVariance.Y * (r * 2 - 1);
			float y = pY + description.EmitterPosition.Y - origin.Y;
			// Only the linear part of the transform applies, so there is no translation.
			particle->Position.X = (transform.A * x) + (transform.B * y);
			particle->Position.Y = (transform.C * x) + (transform.D * y);

			// The angle in degrees varies in (-AngleVariance, AngleVariance] and the unit
			// direction goes through the same matrix.
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			float aA = description.Angle + description.AngleVariance * r;
			float angle = MathHelper.ToRadians (aA);
			float cos = MathHelper.Cos (angle);
			float sin = MathHelper.Sin (angle);
			particle->Direction.X = (transform.A * cos) + (transform.B * sin);
			particle->Direction.Y = (transform.C * cos) + (transform.D * sin);

			// Speed scales the transformed direction, so the matrix's stretch also affects the
			// final speed.
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			float speed = description.Speed + description.SpeedVariance * r;
			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;

			// Variance only adds time, because NextDouble stays in [0, 1).
			particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble ();

			// Per-second deltas hit the end values at death: red from 1 to 0.5 over 0.5 s gives -1
			// per second.
			float inverseLifeTime = 1.0f / particle->LifeTime;

			ColorF start = description.StartColor;
			ColorF end = description.EndColor;

			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->ColorR = start.R + description.StartColorVariance.R * r;
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->DeltaColorR = (end.R + description.EndColorVariance.R * r - particle->ColorR) * inverseLifeTime;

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
