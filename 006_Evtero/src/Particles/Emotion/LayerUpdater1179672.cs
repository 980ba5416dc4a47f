/*
 * Steps and spawns particles of one layer, treating its byte buffer as an array of Particle1179656
 * records updated in place. Update advances each live particle through StepParticle, swaps expired
 * ones out, then lets each emitter context convert accumulated seconds into new particles built by
 * InitParticle. Particles move in a straight line along a randomized angle, while their alpha and
 * size change linearly over their life. The per-context elapsed and leftover emission times
 * persist in the layer between calls.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{									
    
	public class LayerUpdater1179672 : LayerUpdater
    {
        public override int ParticleSize
        {
            // Reports how many unmanaged bytes one Particle1179656 occupies in ParticlesData.
            get { return Marshal.SizeOf(typeof (Particle1179656)); }
        }

        public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Converts milliseconds to seconds; 33 ms becomes 0.033 s.
            var timeInSecond = frameTime * 0.001f;

            // The fixed block pins ParticlesData so the raw pointer cast below stays valid for the
            // whole update.
            fixed (byte* particles = layer.ParticlesData)
            {
                var p = (Particle1179656*)particles;

                // update ald particles
                for (var i = 0; i < layer.ParticlesCount; i++)
                {
                    // Removal copies the last live record over the dead one and decrements the
                    // count. Stepping i back makes the copied record, still unstepped this frame,
                    // be processed once in this pass.
                    if (!this.StepParticle(layer.Emitter, &p[i], timeInSecond))
                    {
                        // Decrement 
                        layer.ParticlesCount--;

                        // Replace
                        p[i] = p[layer.ParticlesCount];

                        // Step back
                        i--;
                    }
                }
                
                // Create new particles
                var emitter = layer.Emitter;
                var contexts = layer.EmitterContexts;
                // ParticleLimit is cast to uint and clamped to Capacity, so spawning never writes
                // a record at or past Capacity; a negative limit wraps to a large value and ends
                // up at Capacity.
                var maxParticles = (uint)emitter.ParticleLimit;
                if (maxParticles > layer.Capacity) {
                    maxParticles = layer.Capacity;
                }

                // The rate is time per particle. At zero or below, no context spawns, but existing
                // particles have already aged.
                var emitRate = emitter.EmissionRate;
                if (emitRate > 0)
                {
                    for (var n = 0; n < layer.EmittersCount; n++)
                    {
                        // Elapsed time accumulates for every context on every call, even those
                        // past their Duration.
                        var elapsedTime = (contexts[n].ElapsedTime += timeInSecond);
                        // Duration -1 means no end to emission.
                        if (emitter.Duration != -1 && elapsedTime > emitter.Duration)
                        {
                            continue;
                        }

                        // For example, with rate 0.02, leftover 0.01 and a 0.033 s frame, the
                        // counter is 0.043: two spawns happen and 0.003 is kept for the next call.
                        var emitCounter = contexts[n].EmitCount + timeInSecond;
                        while (emitCounter >= emitRate && layer.ParticlesCount < maxParticles)
                        {
                            emitCounter -= emitRate;
                            this.InitParticle(random, layer, ref contexts[n].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
                            // Each new particle is aged by the counter's remainder (0.023, then
                            // 0.003 here) so spawns spread across the frame. One whose lifetime is
                            // already shorter stays uncounted, and its slot is reused.
                            if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
                            {
                                layer.ParticlesCount++;
                            }

                        }
                        // Reached only when the particle limit ended the loop early. The modulo
                        // discards whole periods so they are not emitted later in one burst.
                        if (emitCounter >= emitRate) {
                            emitCounter %= emitRate;
                        }
                        contexts[n].EmitCount = emitCounter;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without touching other fields once LifeTime is below zero; otherwise it
        /// moves the particle and advances alpha and size.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle1179656* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0f)
            {
                // Adding a zero vector leaves Direction constant, so velocity stays what
                // InitParticle set.
                var tmp = Vector2D.Zero;
                particle->Direction.X += tmp.X * timeInSeconds;
                particle->Direction.Y += tmp.Y * timeInSeconds;
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Random draws happen in a fixed sequence; a given seed reproduces particles only while
        /// that sequence is unchanged.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1179656* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            var parent = layer.Emitter;
            float newPositionX, newPositionY, random2;
            var random1 = (float)random.NextDouble();
            // The factor random1 * 2 - 1 is in [-1, 1), spreading the start point across the
            // variance on each side before origin is subtracted.
            newPositionX = parent.PositionVariance.X * ((random1 * 2 - 1));
            newPositionX = newPositionX + parent.EmitterPosition.X - origin.X;
            random2 = (float)random.NextDouble();
            newPositionY = parent.PositionVariance.Y * ((random2 * 2 - 1));
            newPositionY = newPositionY + parent.EmitterPosition.Y - origin.Y;

            // The offset passes through the matrix part of the transform only; no translation term
            // is added.
            particle->Position.X = transform.A * newPositionX + transform.B * newPositionY;
            particle->Position.Y = transform.C * newPositionX + transform.D * newPositionY;

            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // The angle is converted from degrees, and its unit vector passes through the same
            // matrix.
            var pRandAngle = MathHelper.ToRadians(parent.Angle + parent.AngleVariance * random2);
            var cos = MathHelper.Cos(pRandAngle);
            var sin = MathHelper.Sin(pRandAngle);
            // Direction is not scaled by a speed here, so its length comes from the transform
            // alone; with an identity matrix the particle covers one unit per second.
            particle->Direction.X = transform.A * cos + transform.B * sin;
            particle->Direction.Y = transform.C * cos + transform.D * sin;
            // Lifetime ranges from LifeTime up to LifeTime plus its variance, since this draw is
            // in [0, 1) rather than symmetric.
            particle->LifeTime = parent.LifeTime + parent.LifeTimeVariance * (float)random.NextDouble();
            var oneOverLifeTime = 1.0f / particle->LifeTime;

            var startColor = parent.StartColor;
            var endColor = parent.EndColor;

            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Start alpha varies by up to the variance either side, using 1 - r * 2 in (-1, 1].
            particle->ColorA = startColor.A + parent.StartColorVariance.A * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // The rate is (end - start) / lifetime; for example, alpha 1 to 0 over 0.5 s gives -2
            // per second, reaching the end value exactly as the particle expires.
            particle->DeltaColorA = ((endColor.A + parent.EndColorVariance.A * random2 - particle->ColorA) * oneOverLifeTime);
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->SizeX = parent.StartSize.X + parent.StartSizeVariance.X * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Size follows the same rule: start 4, end 8 over 2 s gives 2 per second.
            particle->DeltaSizeX = (parent.EndSize.X + parent.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
        }
    }
}
