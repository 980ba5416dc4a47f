/*
 * Updates a layer's particles in place as Particle1441792 records: they stay where they were
 * spawned while alpha, rotation and size change over their lifetime. Update ages each live
 * particle through StepParticle and compacts out expired ones. For each emitter context, it then
 * converts accumulated seconds into new records filled by InitParticle. Emission state per context
 * (elapsed time and leftover time) lives in the layer's contexts and carries across calls, and
 * Capacity bounds every write.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Particles.Emotion
{									
    
	public class LayerUpdater1441792 : LayerUpdater
    {
        public override int ParticleSize
        {
            // Byte size of one Particle1441792, the stride of records in ParticlesData.
            get { return Marshal.SizeOf(typeof (Particle1441792)); }
        }

        public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Milliseconds to seconds: 20 ms gives 0.02 s.
            var timeInSecond = frameTime * 0.001f;

            // Pins the buffer so the reinterpreting pointer stays valid throughout.
            fixed (byte* particles = layer.ParticlesData)
            {
                var p = (Particle1441792*)particles;

                // update ald particles
                for (var i = 0; i < layer.ParticlesCount; i++)
                {
                    // The last live record fills an expired slot and the count drops. Decrementing
                    // i lets that record, not yet aged this frame, be stepped in this same loop,
                    // so each live particle is stepped once.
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
                // Clamping to Capacity after the uint cast keeps new slots inside the buffer,
                // including when ParticleLimit is negative and wraps.
                var maxParticles = (uint)emitter.ParticleLimit;
                if (maxParticles > layer.Capacity) {
                    maxParticles = layer.Capacity;
                }

                // Rate is seconds per particle; a non-positive rate skips all spawning.
                var emitRate = emitter.EmissionRate;
                if (emitRate > 0)
                {
                    for (var n = 0; n < layer.EmittersCount; n++)
                    {
                        // Each context's elapsed time always advances, whether or not it still
                        // emits.
                        var elapsedTime = (contexts[n].ElapsedTime += timeInSecond);
                        // -1 means unlimited duration; any other value stops emission once elapsed
                        // time exceeds it.
                        if (emitter.Duration != -1 && elapsedTime > emitter.Duration)
                        {
                            continue;
                        }

                        // For example, rate 0.05, leftover 0.04 and frame 0.02 give 0.06: one
                        // spawn, and 0.01 is left over.
                        var emitCounter = contexts[n].EmitCount + timeInSecond;
                        while (emitCounter >= emitRate && layer.ParticlesCount < maxParticles)
                        {
                            emitCounter -= emitRate;
                            this.InitParticle(random, layer, ref contexts[n].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
                            // The spawn is aged by what remains of the counter (0.01 here). A
                            // particle that would already be expired is not counted, and its slot
                            // is overwritten.
                            if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
                            {
                                layer.ParticlesCount++;
                            }

                        }
                        // Only true when the limit stopped spawning. Keeping just the remainder
                        // modulo the rate avoids a burst of queued spawns later.
                        if (emitCounter >= emitRate) {
                            emitCounter %= emitRate;
                        }
                        contexts[n].EmitCount = emitCounter;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false once LifeTime goes negative. Otherwise only alpha, rotation and size
        /// change; Position stays where InitParticle placed it.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle1441792* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0f)
            {
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->Rotate += particle->DeltaRotate * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills a record from the emitter. Draws come from random in a fixed order, which decides
        /// what a given seed yields.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1441792* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            var parent = layer.Emitter;
            float newPositionX, newPositionY, random2;
            var random1 = (float)random.NextDouble();
            // random1 * 2 - 1 is in [-1, 1), giving an offset up to the variance on either side
            // before origin is subtracted.
            newPositionX = parent.PositionVariance.X * ((random1 * 2 - 1));
            newPositionX = newPositionX + parent.EmitterPosition.X - origin.X;
            random2 = (float)random.NextDouble();
            newPositionY = parent.PositionVariance.Y * ((random2 * 2 - 1));
            newPositionY = newPositionY + parent.EmitterPosition.Y - origin.Y;

            // The relative offset is multiplied by the 2x2 matrix A, B, C, D. Since no translation
            // is applied, origin fixes the reference point.
            particle->Position.X = transform.A * newPositionX + transform.B * newPositionY;
            particle->Position.Y = transform.C * newPositionX + transform.D * newPositionY;
            
            // The variance only adds: NextDouble is in [0, 1), so life is at least LifeTime.
            particle->LifeTime = parent.LifeTime + parent.LifeTimeVariance * (float)random.NextDouble();
            var oneOverLifeTime = 1.0f / particle->LifeTime;

            var startColor = parent.StartColor;
            var endColor = parent.EndColor;
            
            // 1 - r * 2 in (-1, 1] gives symmetric variation for each value that follows.
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->ColorA = startColor.A + parent.StartColorVariance.A * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Delta is (end - start) / lifetime so the value arrives at its end as the lifetime
            // ends; for example, alpha 0.8 to 0.2 over 3 s gives -0.2 per second.
            particle->DeltaColorA = ((endColor.A + parent.EndColorVariance.A * random2 - particle->ColorA) * oneOverLifeTime);
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->SizeX = parent.StartSize.X + parent.StartSizeVariance.X * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->DeltaSizeX = (parent.EndSize.X + parent.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Rotation is spread by its variance, then given a rate using the same formula; 0 to
            // 90 over 2 s gives 45 per second.
            particle->Rotate = parent.StartRotate + parent.StartRotateVariance * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->DeltaRotate = ((parent.EndRotate + parent.EndRotateVariance * random2 - particle->Rotate) * oneOverLifeTime);
        }
    }
}
