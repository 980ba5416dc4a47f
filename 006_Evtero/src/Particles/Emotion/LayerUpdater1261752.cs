/*
 * Runs one layer of Particle1261576 records that track position, velocity, lifetime, red, blue,
 * alpha and horizontal size inside the layer's byte buffer. Update steps live particles, removing
 * expired ones by swapping in the last record. It then emits new ones per EmitterContext through
 * InitParticle, giving each a first step by the leftover time. Gravity from the Emitter
 * accelerates every particle each step, and emission carry-over lives in the contexts between
 * calls.
 */
using System;
using Evtero.Utils;

namespace Evtero.Particles.Emotion 
{
	public unsafe class LayerUpdater1261752 : LayerUpdater 
	{
		/// <summary>
		/// Record stride inside ParticlesData; it has to agree with the struct used by the pointer
		/// casts.
		/// </summary>
		public override int ParticleSize 
		{
			get { return System.Runtime.InteropServices.Marshal.SizeOf (typeof (Particle1261576)); }
		}
		
		public override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) 
		{
            // frameTime is in milliseconds, so 16 ms gives 0.016 s.
            float timeInSeconds = frameTime * 0.001f;

            // Pinning holds the buffer still while raw pointers into it are used.
            fixed (byte *pointer = layer.ParticlesData) 
            {
                Particle1261576 *particles = (Particle1261576*)pointer;
                for (int i = 0; i < layer.ParticlesCount; ++ i)
                {
                    // Swap-with-last removal: the count drops, the tail record moves into slot i,
                    // and i-- steps it before moving on.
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
                // Whatever the emitter requests, records are never written past the buffer's
                // capacity.
                if (particleLimit > layer.Capacity) particleLimit = layer.Capacity;
                float emissionRate = emitter.EmissionRate;
                // Written as !(rate > 0) so NaN also stops emission; aging above still happened.
                if (!(emissionRate > 0)) return;
                for (int e = 0; e < layer.EmittersCount; e++) 
                {
                    // Elapsed time is tracked per context and keeps counting past the duration.
                    float elapsed = (emitterContexts[e].ElapsedTime += timeInSeconds);
                    // -1 marks unlimited duration; any other value stops this context once
                    // exceeded.
                    if (emitter.Duration == -1 || elapsed <= emitter.Duration) 
                    {
                        // Seconds owed since the last emission; with rate 0.02, 0.01 carried and a
                        // 0.016 s frame, 0.026 gives one particle and leaves 0.006.
                        float emitCount = emitterContexts[e].EmitCount + timeInSeconds;
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particleLimit))
                        {
                            emitCount -= emissionRate;
                            InitParticle(random, layer, ref emitterContexts [e].Position, ref origin, ref transform, particles + layer.ParticlesCount);
                            // The remainder step ages the newborn as if it had been emitted
                            // earlier this frame; if it has already died, the uncounted slot is
                            // overwritten next.
                            if (StepParticle (emitter, particles + layer.ParticlesCount, emitCount)) 
                            {
                                layer.ParticlesCount++;
                            }
                        }
                        // The modulo removes a backlog left by the particle limit, so 0.35 with
                        // rate 0.1 keeps 0.05.
                        emitterContexts[e].EmitCount = (emitCount < emissionRate) ? emitCount : emitCount % emissionRate;
                    }
                }
            }
        }
        
		/// <summary>
		/// Lifetime drops first, and a negative value means dead while exactly zero still lives.
		/// </summary>
		protected bool StepParticle(Emitter description, Particle1261576 *particle, float timeInSeconds) 
		{
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime < 0) 
                return false;

            Vector2D acceleration = Vector2D.Zero;

			// Gravity is added to velocity before the position update, so a particle starting at
			// rest moves gravity times dt squared in its first step.
			acceleration.X += description.Gravity.X;
			acceleration.Y += description.Gravity.Y;				

			particle->Direction.X += acceleration.X * timeInSeconds;
			particle->Direction.Y += acceleration.Y * timeInSeconds;
			
			particle->Position.X += particle->Direction.X * timeInSeconds;
			particle->Position.Y += particle->Direction.Y * timeInSeconds;

			// Red, blue, alpha and SizeX follow the linear per-second deltas set at spawn.
			particle->ColorR += particle->DeltaColorR * timeInSeconds;

			particle->ColorB += particle->DeltaColorB * timeInSeconds;

			particle->ColorA += particle->DeltaColorA * timeInSeconds;

			particle->SizeX += particle->DeltaSizeX * timeInSeconds;

			return true;
		}

		/// <summary>
		/// Random values are drawn in a fixed sequence, so changing the order changes every
		/// particle for a seeded Random.
		/// </summary>
		protected void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1261576* particle) 
		{
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;
			
			Emitter description = layer.Emitter;
			
			float r = (float)random.NextDouble ();
			// The spawn offset is EmitterPosition minus origin, jittered by PositionVariance times
			// a value in [-1, 1).
			float pX = description.PositionVariance.X * (r * 2 - 1);
			float x = pX + description.EmitterPosition.X - origin.X;
			r = (float)random.NextDouble ();
			float pY = description.PositionVariance.Y * (r * 2 - 1);
			float y = pY + description.EmitterPosition.Y - origin.Y;
			// The transform's 2x2 part maps the offset, with no translation.
			particle->Position.X = (transform.A * x) + (transform.B * y);
			particle->Position.Y = (transform.C * x) + (transform.D * y);

			// Angle is jittered by up to AngleVariance degrees each way, then the unit vector is
			// transformed like the position.
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			float aA = description.Angle + description.AngleVariance * r;
			float angle = MathHelper.ToRadians (aA);
			float cos = MathHelper.Cos (angle);
			float sin = MathHelper.Sin (angle);
			particle->Direction.X = (transform.A * cos) + (transform.B * sin);
			particle->Direction.Y = (transform.C * cos) + (transform.D * sin);

			// Multiplying after the transform lets the matrix's scale affect the speed.
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			float speed = description.Speed + description.SpeedVariance * r;
			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;

			// Lifetime only grows with variance, since NextDouble is not centred.
			particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble ();

			// Deltas are spread over the lifetime: alpha from 0.8 to 0 over 4 s gives -0.2 per
			// second.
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
