/*
 * Advances a layer's static particles stored as Particle1556480 records in its byte buffer, fading
 * all four colour channels, turning and resizing them, and spawning new ones from the emitter.
 * Update steps every live particle through StepParticle, swapping expired records out from the
 * end. It then spawns per emitter context from accumulated time, filling each record with
 * InitParticle. Position is set once at spawn and is not changed by stepping. Each channel, the
 * rotation and the size get a start value and a constant per-second rate chosen so they hit their
 * end value when the lifetime ends.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Particles.Emotion
{									
    
	public class LayerUpdater1556480 : LayerUpdater
    {
        public override int ParticleSize
        {
            // Size in bytes of one Particle1556480 record inside ParticlesData.
            get { return Marshal.SizeOf(typeof (Particle1556480)); }
        }

        public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // frameTime in milliseconds becomes seconds; 50 ms gives 0.05 s.
            var timeInSecond = frameTime * 0.001f;

            // Pinning lets the byte array be addressed as typed records without the collector
            // moving it.
            fixed (byte* particles = layer.ParticlesData)
            {
                var p = (Particle1556480*)particles;

                // update ald particles
                for (var i = 0; i < layer.ParticlesCount; i++)
                {
                    // On expiry, the last live record moves into slot i and the count falls by
                    // one. Stepping back means that moved record, still unaged this frame, is
                    // stepped once in this pass. Order is not preserved.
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
                // The limit, cast to uint, is capped by Capacity, so spawned records always land
                // inside the buffer even if ParticleLimit is negative and wraps.
                var maxParticles = (uint)emitter.ParticleLimit;
                if (maxParticles > layer.Capacity) {
                    maxParticles = layer.Capacity;
                }

                // EmissionRate is the interval in seconds between spawns; zero or less means none.
                var emitRate = emitter.EmissionRate;
                if (emitRate > 0)
                {
                    for (var n = 0; n < layer.EmittersCount; n++)
                    {
                        // Elapsed time grows on every call for each context, including those whose
                        // duration has passed.
                        var elapsedTime = (contexts[n].ElapsedTime += timeInSecond);
                        // Duration -1 means emit forever.
                        if (emitter.Duration != -1 && elapsedTime > emitter.Duration)
                        {
                            continue;
                        }

                        // For example, rate 0.1, leftover 0.08 and a 0.05 s frame give 0.13: one
                        // spawn, 0.03 carried over.
                        var emitCounter = contexts[n].EmitCount + timeInSecond;
                        while (emitCounter >= emitRate && layer.ParticlesCount < maxParticles)
                        {
                            emitCounter -= emitRate;
                            this.InitParticle(random, layer, ref contexts[n].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
                            // The new record is aged by the counter remainder, 0.03 here. If that
                            // kills it, the count is not raised and the next spawn reuses the
                            // slot.
                            if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
                            {
                                layer.ParticlesCount++;
                            }

                        }
                        // The counter can still be at or above the rate only after the limit ended
                        // the loop; taking the remainder stops queued spawns from bursting out
                        // later.
                        if (emitCounter >= emitRate) {
                            emitCounter %= emitRate;
                        }
                        contexts[n].EmitCount = emitCounter;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false once LifeTime is negative, leaving the record as it was; otherwise
        /// advances the colour channels, rotation and size linearly.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle1556480* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0f)
            {
                particle->ColorR += particle->DeltaColorR * timeInSeconds;
                particle->ColorG += particle->DeltaColorG * timeInSeconds;
                particle->ColorB += particle->DeltaColorB * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->Rotate += particle->DeltaRotate * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Random values are drawn in a fixed order; adding or reordering draws changes what a
        /// given seed produces.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1556480* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            var parent = layer.Emitter;
            float newPositionX, newPositionY, random2;
            var random1 = (float)random.NextDouble();
            // The factor random1 * 2 - 1 is in [-1, 1), spreading positions over the variance on
            // both sides before subtracting origin.
            newPositionX = parent.PositionVariance.X * ((random1 * 2 - 1));
            newPositionX = newPositionX + parent.EmitterPosition.X - origin.X;
            random2 = (float)random.NextDouble();
            newPositionY = parent.PositionVariance.Y * ((random2 * 2 - 1));
            newPositionY = newPositionY + parent.EmitterPosition.Y - origin.Y;

            // The 2x2 part of the transform is applied to the relative offset; nothing is
            // translated.
            particle->Position.X = transform.A * newPositionX + transform.B * newPositionY;
            particle->Position.Y = transform.C * newPositionX + transform.D * newPositionY;

            // Life lies from LifeTime up to LifeTime plus its variance, since the draw is in [0,
            // 1).
            particle->LifeTime = parent.LifeTime + parent.LifeTimeVariance * (float)random.NextDouble();
            var oneOverLifeTime = 1.0f / particle->LifeTime;

            var startColor = parent.StartColor;
            var endColor = parent.EndColor;

            // Each start and end value gets its own draw of 1 - r * 2, which lies in (-1, 1], so
            // channels vary independently.
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->ColorR = startColor.R + parent.StartColorVariance.R * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Red's rate is (end - start) / lifetime; for example, 1.0 to 0.4 over 2 s gives -0.3
            // per second, landing on 0.4 as the particle expires.
            particle->DeltaColorR = ((endColor.R + parent.EndColorVariance.R * random2 - particle->ColorR) * oneOverLifeTime);
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->ColorG = startColor.G + parent.StartColorVariance.G * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->DeltaColorG = ((endColor.G + parent.EndColorVariance.G * random2 - particle->ColorG) * oneOverLifeTime);
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->ColorB = startColor.B + parent.StartColorVariance.B * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->DeltaColorB = ((endColor.B + parent.EndColorVariance.B * random2 - particle->ColorB) * oneOverLifeTime);
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Alpha follows the same pattern: 1 to 0 over 0.5 s gives -2 per second.
            particle->ColorA = startColor.A + parent.StartColorVariance.A * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->DeltaColorA = ((endColor.A + parent.EndColorVariance.A * random2 - particle->ColorA) * oneOverLifeTime);
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->SizeX = parent.StartSize.X + parent.StartSizeVariance.X * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Size uses the same rule; 2 to 6 over 4 s gives 1 per second.
            particle->DeltaSizeX = (parent.EndSize.X + parent.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->Rotate = parent.StartRotate + parent.StartRotateVariance * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Rotation rate follows the same formula; 0 to 180 over 3 s gives 60 per second.
            particle->DeltaRotate = ((parent.EndRotate + parent.EndRotateVariance * random2 - particle->Rotate) * oneOverLifeTime);
        }
    }
}
