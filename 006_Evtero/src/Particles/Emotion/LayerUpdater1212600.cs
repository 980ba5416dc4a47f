/*
 * Ages and emits the particles of one layer, reading its byte buffer as Particle1212424 records
 * that hold position, velocity, lifetime, green, alpha and horizontal size. Update first steps
 * every live particle and compacts out the dead ones. It then lets each EmitterContext spawn new
 * records through InitParticle, stepping each newborn once by its leftover time. The contexts keep
 * elapsed time and emission carry-over between calls.
 */
using System;
using Evtero.Utils;

namespace Evtero.Particles.Emotion 
{
	public unsafe class LayerUpdater1212600 : LayerUpdater 
	{
		/// <summary>
		/// Stride of one record in ParticlesData; it must match the struct used by the pointer
		/// casts in Update.
		/// </summary>
		public override int ParticleSize 
		{
			get { return System.Runtime.InteropServices.Marshal.SizeOf (typeof (Particle1212424)); }
		}
		
		public override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) 
		{
            // frameTime arrives in milliseconds, so 16 ms becomes 0.016 s, the unit used by every
            // rate, lifetime and duration below.
            float timeInSeconds = frameTime * 0.001f;
            fixed (byte *pointer = layer.ParticlesData) 
            {
                Particle1212424 *particles = (Particle1212424*)pointer;
                for (int i = 0; i < layer.ParticlesCount; ++ i)
                {
                    // A dead particle is replaced by the last live record and the count shrinks,
                    // so order is not kept; i-- makes the moved record get stepped in this same
                    // pass.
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
                // Clamping to Capacity keeps the writes at particles + ParticlesCount inside the
                // buffer.
                if (particleLimit > layer.Capacity) particleLimit = layer.Capacity;
                float emissionRate = emitter.EmissionRate;
                // A zero, negative or NaN rate ends the call here, after the existing particles
                // have already been aged.
                if (!(emissionRate > 0)) return;
                for (int e = 0; e < layer.EmittersCount; e++) 
                {
                    float elapsed = (emitterContexts[e].ElapsedTime += timeInSeconds);
                    if (emitter.Duration == -1 || elapsed <= emitter.Duration) 
                    {
                        // EmissionRate acts as seconds per particle: with rate 0.05, a carry of
                        // 0.02 and a 0.04 s frame, the total is 0.06, which gives one particle and
                        // leaves 0.01.
                        float emitCount = emitterContexts[e].EmitCount + timeInSeconds;
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particleLimit))
                        {
                            emitCount -= emissionRate;
                            InitParticle(random, layer, ref emitterContexts [e].Position, ref origin, ref transform, particles + layer.ParticlesCount);
                            // Stepping by the leftover time places the newborn as if it had been
                            // emitted earlier in the frame. If that time exceeds its lifetime, the
                            // slot stays uncounted and is overwritten by the next iteration.
                            if (StepParticle (emitter, particles + layer.ParticlesCount, emitCount)) 
                            {
                                layer.ParticlesCount++;
                            }
                        }
                        // If the limit stopped the loop, whole pending intervals are dropped, so
                        // rate 0.1 with 0.35 pending stores 0.05.
                        emitterContexts[e].EmitCount = (emitCount < emissionRate) ? emitCount : emitCount % emissionRate;
                    }
                }
            }
        }
        
		/// <summary>
		/// Returns false once lifetime goes negative, while zero still counts as alive; gravity
		/// updates the velocity before that velocity moves the position.
		/// </summary>
		protected bool StepParticle(Emitter description, Particle1212424 *particle, float timeInSeconds) 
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

			particle->ColorG += particle->DeltaColorG * timeInSeconds;

			particle->ColorA += particle->DeltaColorA * timeInSeconds;

			particle->SizeX += particle->DeltaSizeX * timeInSeconds;

			return true;
		}

		protected void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1212424* particle) 
		{
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;
			
			Emitter description = layer.Emitter;
			
			float r = (float)random.NextDouble ();
			// r * 2 - 1 maps NextDouble into [-1, 1), so the spawn point varies by up to
			// PositionVariance on each side and is measured from origin.
			float pX = description.PositionVariance.X * (r * 2 - 1);
			float x = pX + description.EmitterPosition.X - origin.X;
			r = (float)random.NextDouble ();
			float pY = description.PositionVariance.Y * (r * 2 - 1);
			float y = pY + description.EmitterPosition.Y - origin.Y;
			// Only the 2x2 part of the matrix is applied, so the offset is rotated or scaled but
			// never translated.
			particle->Position.X = (transform.A * x) + (transform.B * y);
			particle->Position.Y = (transform.C * x) + (transform.D * y);

			r = (1.0f - (float)random.NextDouble () * 2.0f);
			float aA = description.Angle + description.AngleVariance * r;
			float angle = MathHelper.ToRadians (aA);
			float cos = MathHelper.Cos (angle);
			float sin = MathHelper.Sin (angle);
			particle->Direction.X = (transform.A * cos) + (transform.B * sin);
			particle->Direction.Y = (transform.C * cos) + (transform.D * sin);

			r = (1.0f - (float)random.NextDouble () * 2.0f);
			float speed = description.Speed + description.SpeedVariance * r;
			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;

			// NextDouble is not remapped here, so the variance can only lengthen a lifetime.
			particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble ();

			// The deltas make each value reach its sampled end when the lifetime ends; alpha going
			// from 1 to 0 over 2 s gives -0.5 per second.
			float inverseLifeTime = 1.0f / particle->LifeTime;

			ColorF start = description.StartColor;
			ColorF end = description.EndColor;

			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->ColorG = start.G + description.StartColorVariance.G * r;
			r = (1.0f - (float)random.NextDouble () * 2.0f);
			particle->DeltaColorG = (end.G + description.EndColorVariance.G * r - particle->ColorG) * inverseLifeTime;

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
