/*
 * Updates a layer's stationary particles kept as Particle5636096 records in its byte buffer,
 * fading alpha, turning, resizing and advancing an animation frame. Update first steps each live
 * particle through StepParticle and removes expired ones by swapping in the last record. For every
 * emitter context, it then spawns new records through InitParticle from accumulated time. Position
 * is fixed at spawn. Alpha, rotation and size move linearly to end values reached at expiry, while
 * the frame advances at its own speed. Contexts keep elapsed and leftover time in the layer across
 * calls.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{									
    
	public class LayerUpdater5636096 : LayerUpdater
    {
        public override int ParticleSize
        {
            // Unmanaged byte size of one Particle5636096 record, the stride used in ParticlesData.
            get { return Marshal.SizeOf(typeof (Particle5636096)); }
        }

        public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Milliseconds to seconds: 40 ms becomes 0.04 s.
            var timeInSecond = frameTime * 0.001f;

            // Pins the buffer so it can be read and written as typed records through p.
            fixed (byte* particles = layer.ParticlesData)
            {
                var p = (Particle5636096*)particles;

                // update ald particles
                for (var i = 0; i < layer.ParticlesCount; i++)
                {
                    // An expired slot takes the last live record and the count drops. Stepping i
                    // back makes that record, not yet stepped this frame, be stepped once in this
                    // same loop.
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
                // Casting to uint and capping at Capacity keeps spawns inside the buffer; a
                // negative ParticleLimit wraps large and is capped too.
                var maxParticles = (uint)emitter.ParticleLimit;
                if (maxParticles > layer.Capacity) {
                    maxParticles = layer.Capacity;
                }

                // Seconds between spawns; zero or below spawns nothing.
                var emitRate = emitter.EmissionRate;
                if (emitRate > 0)
                {
                    for (var n = 0; n < layer.EmittersCount; n++)
                    {
                        // Elapsed time advances on every call for each context, whether or not it
                        // still emits.
                        var elapsedTime = (contexts[n].ElapsedTime += timeInSecond);
                        // A Duration of -1 leaves emission unbounded.
                        if (emitter.Duration != -1 && elapsedTime > emitter.Duration)
                        {
                            continue;
                        }

                        // For example, rate 0.02, leftover 0.015 and frame 0.04 give 0.055: two
                        // spawns, 0.015 left.
                        var emitCounter = contexts[n].EmitCount + timeInSecond;
                        while (emitCounter >= emitRate && layer.ParticlesCount < maxParticles)
                        {
                            emitCounter -= emitRate;
                            this.InitParticle(random, layer, ref contexts[n].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
                            // Each spawn is aged by the remaining counter, 0.035 then 0.015 here.
                            // One that would already be expired is not counted, and its slot is
                            // reused.
                            if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
                            {
                                layer.ParticlesCount++;
                            }

                        }
                        // The counter is still at or above the rate only when the limit stopped
                        // spawning; the modulo drops queued periods so they do not burst out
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
        /// Returns false once LifeTime turns negative; otherwise changes alpha, rotation, size and
        /// frame but never Position.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle5636096* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0f)
            {
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->Rotate += particle->DeltaRotate * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                // Frame grows by FrameSpeed per second regardless of lifetime and is not wrapped
                // here; speed 10 over 0.04 s adds 0.4.
                particle->Frame += timeInSeconds * particle->FrameSpeed;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Values come from random in a fixed sequence, so reordering the draws changes what a
        /// given seed produces.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle5636096* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            var parent = layer.Emitter;
            float newPositionX, newPositionY, random2;
            var random1 = (float)random.NextDouble();
            // random1 * 2 - 1 is in [-1, 1), so the start point spreads across the variance on
            // both sides before origin is subtracted.
            newPositionX = parent.PositionVariance.X * ((random1 * 2 - 1));
            newPositionX = newPositionX + parent.EmitterPosition.X - origin.X;
            random2 = (float)random.NextDouble();
            newPositionY = parent.PositionVariance.Y * ((random2 * 2 - 1));
            newPositionY = newPositionY + parent.EmitterPosition.Y - origin.Y;

            // The relative offset is mapped through the 2x2 matrix only; no translation term is
            // applied.
            particle->Position.X = transform.A * newPositionX + transform.B * newPositionY;
            particle->Position.Y = transform.C * newPositionX + transform.D * newPositionY;
            
            // Because NextDouble is in [0, 1), the variance can only lengthen life beyond
            // LifeTime.
            particle->LifeTime = parent.LifeTime + parent.LifeTimeVariance * (float)random.NextDouble();
            var oneOverLifeTime = 1.0f / particle->LifeTime;

            var startColor = parent.StartColor;
            var endColor = parent.EndColor;
            
            // 1 - r * 2 lies in (-1, 1], giving symmetric spread to each value below.
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->ColorA = startColor.A + parent.StartColorVariance.A * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Rate is (end - start) / lifetime; for example, alpha 1 to 0.5 over 1 s gives -0.5
            // per second.
            particle->DeltaColorA = ((endColor.A + parent.EndColorVariance.A * random2 - particle->ColorA) * oneOverLifeTime);
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->SizeX = parent.StartSize.X + parent.StartSizeVariance.X * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->DeltaSizeX = (parent.EndSize.X + parent.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->Rotate = parent.StartRotate + parent.StartRotateVariance * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Same formula for rotation: 0 to 360 over 4 s gives 90 per second.
            particle->DeltaRotate = ((parent.EndRotate + parent.EndRotateVariance * random2 - particle->Rotate) * oneOverLifeTime);
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // The frame start and speed vary on their own and are not derived from lifetime.
            particle->Frame = parent.StartFrame + parent.StartFrameVariance * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->FrameSpeed = parent.FrameSpeed + parent.FrameSpeedVariance * random2;
        }
    }
}
