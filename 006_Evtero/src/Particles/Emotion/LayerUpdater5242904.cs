/*
 * Moves, resizes and animates a layer's particles held as Particle5242888 records in its byte
 * buffer, and spawns new ones from the emitter. Update runs StepParticle over live particles,
 * swapping expired ones out, then for each emitter context converts accumulated time into new
 * particles filled by InitParticle. Particles travel in a straight line and grow or shrink
 * linearly. A frame value advances at its own per-particle speed, independent of lifetime.
 * Emission state per context survives between calls in the layer's contexts.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{									
    
	public class LayerUpdater5242904 : LayerUpdater
    {
        public override int ParticleSize
        {
            // Unmanaged size of one Particle5242888, the record stride in ParticlesData.
            get { return Marshal.SizeOf(typeof (Particle5242888)); }
        }

        public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // frameTime is in milliseconds; 25 ms becomes 0.025 s.
            var timeInSecond = frameTime * 0.001f;

            // Pinning keeps the byte buffer in place while it is used as typed records.
            fixed (byte* particles = layer.ParticlesData)
            {
                var p = (Particle5242888*)particles;

                // update ald particles
                for (var i = 0; i < layer.ParticlesCount; i++)
                {
                    // The last live record overwrites an expired one and the count drops. i steps
                    // back so that record, not yet stepped this frame, is stepped once in this
                    // loop.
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
                // After the uint cast, the limit is capped at Capacity, so spawns cannot write
                // past the buffer even if ParticleLimit is negative.
                var maxParticles = (uint)emitter.ParticleLimit;
                if (maxParticles > layer.Capacity) {
                    maxParticles = layer.Capacity;
                }

                // Rate is seconds between spawns; zero or less disables spawning.
                var emitRate = emitter.EmissionRate;
                if (emitRate > 0)
                {
                    for (var n = 0; n < layer.EmittersCount; n++)
                    {
                        // Every context's elapsed time grows each call, even after its duration is
                        // over.
                        var elapsedTime = (contexts[n].ElapsedTime += timeInSecond);
                        // -1 means emission never ends.
                        if (emitter.Duration != -1 && elapsedTime > emitter.Duration)
                        {
                            continue;
                        }

                        // For example, rate 0.01, leftover 0.002 and frame 0.025 give 0.027: two
                        // spawns, 0.007 carried.
                        var emitCounter = contexts[n].EmitCount + timeInSecond;
                        while (emitCounter >= emitRate && layer.ParticlesCount < maxParticles)
                        {
                            emitCounter -= emitRate;
                            this.InitParticle(random, layer, ref contexts[n].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
                            // A spawn is aged by the counter remainder, 0.017 then 0.007 here, and
                            // is left uncounted if that outlives it, so its slot is reused.
                            if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
                            {
                                layer.ParticlesCount++;
                            }

                        }
                        // Only after the limit halts spawning is the counter still at or above the
                        // rate; the modulo discards whole periods so they are not emitted later as
                        // a burst.
                        if (emitCounter >= emitRate) {
                            emitCounter %= emitRate;
                        }
                        contexts[n].EmitCount = emitCounter;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false once LifeTime is negative; otherwise moves the particle, changes its size
        /// and advances its frame.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle5242888* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0f)
            {
                // The velocity change is a zero vector, so Direction stays as InitParticle set it
                // and motion is linear.
                var tmp = Vector2D.Zero;
                particle->Direction.X += tmp.X * timeInSeconds;
                particle->Direction.Y += tmp.Y * timeInSeconds;
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                // Frame advances at its own FrameSpeed, not tied to lifetime, and is not wrapped
                // here; FrameSpeed 12 over 0.5 s adds 6.
                particle->Frame += timeInSeconds * particle->FrameSpeed;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Random draws follow a fixed order, so changing that order changes the particles a given
        /// seed produces.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle5242888* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            var parent = layer.Emitter;
            float newPositionX, newPositionY, random2;
            var random1 = (float)random.NextDouble();
            // random1 * 2 - 1 lies in [-1, 1), spreading the start point by up to the variance
            // either side before origin is subtracted.
            newPositionX = parent.PositionVariance.X * ((random1 * 2 - 1));
            newPositionX = newPositionX + parent.EmitterPosition.X - origin.X;
            random2 = (float)random.NextDouble();
            newPositionY = parent.PositionVariance.Y * ((random2 * 2 - 1));
            newPositionY = newPositionY + parent.EmitterPosition.Y - origin.Y;

            // The offset is mapped by the 2x2 matrix; no translation is added.
            particle->Position.X = transform.A * newPositionX + transform.B * newPositionY;
            particle->Position.Y = transform.C * newPositionX + transform.D * newPositionY;

            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            var pRandAngle = MathHelper.ToRadians(parent.Angle + parent.AngleVariance * random2);
            var cos = MathHelper.Cos(pRandAngle);
            var sin = MathHelper.Sin(pRandAngle);
            // Direction is not scaled by a speed here, so its length comes from the transform
            // alone; with an identity matrix the particle moves one unit per second along its
            // angle.
            particle->Direction.X = transform.A * cos + transform.B * sin;
            particle->Direction.Y = transform.C * cos + transform.D * sin;
            // Life is LifeTime plus a nonnegative share of its variance, since the draw is in [0,
            // 1).
            particle->LifeTime = parent.LifeTime + parent.LifeTimeVariance * (float)random.NextDouble();
            var oneOverLifeTime = 1.0f / particle->LifeTime;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->SizeX = parent.StartSize.X + parent.StartSizeVariance.X * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Rate is (end - start) / lifetime; for example, 8 to 2 over 3 s gives -2 per second.
            particle->DeltaSizeX = (parent.EndSize.X + parent.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // The start frame and frame speed each vary symmetrically by their variance, using 1 -
            // r * 2 in (-1, 1].
            particle->Frame = parent.StartFrame + parent.StartFrameVariance * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->FrameSpeed = parent.FrameSpeed + parent.FrameSpeedVariance * random2;
        }
    }
}
