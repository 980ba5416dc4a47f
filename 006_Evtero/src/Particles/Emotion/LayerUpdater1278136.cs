/*
 * Updates one layer whose byte buffer holds Particle1277960 records with position, velocity,
 * lifetime, green, blue, alpha and horizontal size. Update steps every live particle, compacting
 * out expired ones, then lets each EmitterContext spawn new records through InitParticle. Each
 * newborn is stepped once by the time left over in its emission interval. Gravity accelerates
 * particles each step, and ElapsedTime and EmitCount persist in the contexts.
 */
using System;
using Evtero.Utils;

namespace Evtero.Particles.Emotion 
{
	public unsafe class LayerUpdater1278136 : LayerUpdater 
	{
		/// <summary>
		/// Size of one record in ParticlesData; it must match the Particle1277960 layout the
		/// pointer casts assume.
		/// </summary>
		public override int ParticleSize 
		{
			get { return System.Runtime.InteropServices.Marshal.SizeOf (typeof (Particle1277960)); }
		}
		
		public override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) 
		{
            // Input is milliseconds; 40 ms becomes 0.04 s.
            float timeInSeconds = frameTime * 0.001f;

            // The buffer is pinned so raw pointers stay valid for the whole block.
            fixed (byte *pointer = layer.ParticlesData) 
            {
                Particle1277960 *particles = (Particle1277960*)pointer;
                for (int i = 0; i < layer.ParticlesCount; ++ i)
                {
                    // The last live record fills the hole left by an expired one, and i-- ensures
                    // it is stepped too; particle order is not preserved.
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
                // The cap ensures particles + ParticlesCount never points past the buffer's
                // capacity.
                if (particleLimit > layer.Capacity) particleLimit = layer.Capacity;
                float emissionRate = emitter.EmissionRate;
                // Non-positive or NaN rates mean nothing is emitted; existing particles were still
                // aged.
                if (!(emissionRate > 0)) return;
                for (int e = 0; e < layer.EmittersCount; e++) 
                {
                    // ElapsedTime advances every call, including after the duration ends.
                    float elapsed = (emitterContexts[e].ElapsedTime += timeInSeconds);
                    // -1 keeps emitting indefinitely; otherwise emission halts once ElapsedTime
                    // exceeds Duration.
                    if (emitter.Duration == -1 || elapsed <= emitter.Duration) 
                    {
                        // Owed seconds; rate 0.05 with 0.04 carried and a 0.07 s frame gives 0.11,
                        // so two particles and 0.01 left.
                        float emitCount = emitterContexts[e].EmitCount + timeInSeconds;
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particleLimit))
                        {
                            emitCount -= emissionRate;
                            InitParticle(random, layer, ref emitterContexts [e].Position, ref origin, ref transform, particles + layer.ParticlesCount);
                            // Advancing by the remainder makes the newborn start at the right
                            // point within the frame; a particle that already died leaves its slot
                            // uncounted.
                            if (StepParticle (emitter, particles + layer.ParticlesCount, emitCount)) 
                            {
                                layer.ParticlesCount++;
                            }
                        }
                        // After hitting the limit, complete intervals are discarded to avoid a
                        // later burst, so 0.35 with rate 0.1 keeps 0.05.
                        emitterContexts[e].EmitCount = (emitCount < emissionRate) ? emitCount : emitCount % emissionRate;
                    }
                }
            }
        }
        
		/// <summary>
		/// Returns false when lifetime becomes negative; zero is still alive.
		/// </summary>
		protected bool StepParticle(Emitter description, Particle1277960 *particle, float timeInSeconds) 
		{
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime < 0) 
                return false;

            Vector2D acceleration = Vector2D.Zero;

			acceleration.X += description.Gravity.X;
			acceleration.Y += description.Gravity.Y;				

			// Velocity takes gravity before moving the position, so the new velocity is used at
			// once.
			particle->Direction.X += acceleration.X * timeInSeconds;
			particle->Direction.Y += acceleration.Y * timeInSeconds;
			
			particle->Position.X += particle->Direction.X * timeInSeconds;
			particle->Position.Y += particle->Direction.Y * timeInSeconds;

			// Green, blue, alpha and SizeX move by the per-second deltas chosen at spawn.
			particle->ColorG += particle->DeltaColorG * timeInSeconds;

			particle->ColorB += particle->DeltaColorB * timeInSeconds;

			particle->ColorA += particle->DeltaColorA * timeInSeconds;

			particle->SizeX += particle->DeltaSizeX * timeInSeconds;

			return true;
		}

		/// <summary>
		/// Draw order from random is fixed, so any reordering changes results for a seeded
		/// generator.
		/// </summary>
		protected void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1277960* particle) 
		{
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;
			
			Emitter description = layer.Emitter;
			
			float r = (float)random.NextDouble ();
			// Position jitter uses a value in [-1, 1) times PositionVariance around
			// EmitterPosition, measured from origin.
			float pX = description.PositionVariance.X * (r * 2 - 1);
			float x = pX + description.EmitterPosition.X - origin.X;
			r = (float)random.NextDouble ();
			float pY = description.PositionVariance.Y * (r * 2 - 1);
			float y = pY + description.EmitterPosition.Y - origin.Y;
			// Only A, B, C and D are applied, so the offset is rotated or scaled but not
			// translated.
			particle->Position.X = (transform.A * x) + (transform.B * y);
			particle->Position.Y = (transform.C * x) + (transform.D * y);

			// The angle in degrees gets up to AngleVariance either way, and its unit vector is
			// mapped by the same matrix.
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			float aA = description.Angle + description.AngleVariance * r;
			float angle = MathHelper.ToRadians (aA);
			float cos = MathHelper.Cos (angle);
			float sin = MathHelper.Sin (angle);
			particle->Direction.X = (transform.A * cos) + (transform.B * sin);
			particle->Direction.Y = (transform.C * cos) + (transform.D * sin);

			// Speed is multiplied after the transform, so the matrix's stretch carries into the
			// velocity.
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			float speed = description.Speed + description.SpeedVariance * r;
			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;

			// Only positive variance is added to LifeTime.
			particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble ();

			// Deltas are spread over the lifetime: green from 0 to 1 over 2 s gives 0.5 per
			// second.
			float inverseLifeTime = 1.0f / particle->LifeTime;

			ColorF start = description.StartColor;
			ColorF end = description.EndColor;

			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->ColorG = start.G + description.StartColorVariance.G * r;
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->DeltaColorG = (end.G + description.EndColorVariance.G * r - particle->ColorG) * inverseLifeTime;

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
