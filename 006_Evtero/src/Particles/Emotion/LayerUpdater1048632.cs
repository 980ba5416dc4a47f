/*
 * Advances one layer's particles each frame and spawns new ones from its emitter, working in place
 * on the layer's byte buffer viewed as Particle1048584 records. Update first ages and moves every
 * live particle through StepParticle and removes expired ones. It then turns each emitter
 * context's accumulated time into new particles, filling each with InitParticle and stepping it
 * once before counting it. These particles travel in a straight line at a randomized angle and
 * speed, and only their size changes over their life. The contexts carry elapsed time and leftover
 * emission time from one call to the next.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{									
    
	public class LayerUpdater1048632 : LayerUpdater
    {
        /// <summary>
        /// Unmanaged size of one Particle1048584, the stride at which this updater's records sit in
        /// ParticlesData.
        /// </summary>
        public override int ParticleSize
        {
            get { return Marshal.SizeOf(typeof (Particle1048584)); }
        }

        public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // frameTime is taken as milliseconds, so 16 ms becomes 0.016 s, the unit all
            // lifetimes, speeds and rates below use.
            var timeInSecond = frameTime * 0.001f;

            // Pinning the array keeps the pointer valid while records are read and written in
            // place through p.
            fixed (byte* particles = layer.ParticlesData)
            {
                var p = (Particle1048584*)particles;

                // update ald particles
                for (var i = 0; i < layer.ParticlesCount; i++)
                {
                    // An expired particle is replaced by the last live record and the count
                    // shrinks. The index steps back so the moved record, not yet stepped this
                    // frame, is stepped here exactly once. Buffer order is not kept.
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
                // A negative ParticleLimit cast to uint becomes a huge value, which the clamp then
                // cuts to Capacity, so new records are written only below Capacity.
                var maxParticles = (uint)emitter.ParticleLimit;
                if (maxParticles > layer.Capacity) {
                    maxParticles = layer.Capacity;
                }

                // EmissionRate is seconds per particle, compared against accumulated time. A rate
                // of zero or less spawns nothing, though live particles were already stepped
                // above.
                var emitRate = emitter.EmissionRate;
                if (emitRate > 0)
                {
                    for (var n = 0; n < layer.EmittersCount; n++)
                    {
                        var elapsedTime = (contexts[n].ElapsedTime += timeInSecond);
                        // A Duration of -1 lets the context emit without end. Otherwise it stops
                        // once its elapsed time, which keeps growing regardless, passes Duration.
                        if (emitter.Duration != -1 && elapsedTime > emitter.Duration)
                        {
                            continue;
                        }

                        // Leftover time is added to this frame's time. For example, rate 0.01,
                        // leftover 0.005 and frame 0.016 give 0.021, so two particles spawn and
                        // 0.001 carries over.
                        var emitCounter = contexts[n].EmitCount + timeInSecond;
                        while (emitCounter >= emitRate && layer.ParticlesCount < maxParticles)
                        {
                            emitCounter -= emitRate;
                            this.InitParticle(random, layer, ref contexts[n].Position, ref origin, ref transform, &p[layer.ParticlesCount]);
                            // The new particle is advanced by the time still in the counter
                            // (0.011, then 0.001 in the example), so earlier spawns have moved
                            // further. If that already exceeds its lifetime, the slot is not
                            // counted and the next spawn overwrites it.
                            if (this.StepParticle(emitter, &p[layer.ParticlesCount], emitCounter))
                            {
                                layer.ParticlesCount++;
                            }

                        }
                        // The counter stays at or above the rate only when the limit stopped the
                        // loop. Reducing it modulo the rate drops that backlog, so no burst
                        // follows when space frees up.
                        if (emitCounter >= emitRate) {
                            emitCounter %= emitRate;
                        }
                        contexts[n].EmitCount = emitCounter;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false once the lifetime drops below zero, leaving the other fields as they were;
        /// otherwise it integrates motion and size over timeInSeconds.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle1048584* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0f)
            {
                // The velocity change comes from a zero vector, so Direction keeps its value from
                // InitParticle and Position moves in a straight line.
                var tmp = Vector2D.Zero;
                particle->Direction.X += tmp.X * timeInSeconds;
                particle->Direction.Y += tmp.Y * timeInSeconds;
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws from random in a fixed order, so reordering the draws changes which particles a
        /// given seed produces.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1048584* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            var parent = layer.Emitter;
            float newPositionX, newPositionY, random2;
            var random1 = (float)random.NextDouble();
            // random1 * 2 - 1 lies in [-1, 1), so the offset spans the variance on both sides of
            // the emitter position, which is then taken relative to origin.
            newPositionX = parent.PositionVariance.X * ((random1 * 2 - 1));
            newPositionX = newPositionX + parent.EmitterPosition.X - origin.X;
            random2 = (float)random.NextDouble();
            newPositionY = parent.PositionVariance.Y * ((random2 * 2 - 1));
            newPositionY = newPositionY + parent.EmitterPosition.Y - origin.Y;

            // Only the 2x2 part A, B, C, D of the transform is applied. No translation is added,
            // so origin alone sets the reference point.
            particle->Position.X = transform.A * newPositionX + transform.B * newPositionY;
            particle->Position.Y = transform.C * newPositionX + transform.D * newPositionY;

            // 1 - r * 2 lies in (-1, 1], the symmetric spread used for each varied value below.
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // Angle is in degrees. The unit direction built from it goes through the same matrix
            // as the position, then is scaled by speed.
            var pRandAngle = MathHelper.ToRadians(parent.Angle + parent.AngleVariance * random2);
            var cos = MathHelper.Cos(pRandAngle);
            var sin = MathHelper.Sin(pRandAngle);
            particle->Direction.X = transform.A * cos + transform.B * sin;
            particle->Direction.Y = transform.C * cos + transform.D * sin;

            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            var speed = parent.Speed + parent.SpeedVariance * random2;
            particle->Direction.X *= speed;
            particle->Direction.Y *= speed;
            
            // The lifetime variance only lengthens it: the draw is in [0, 1), so life lies between
            // LifeTime and LifeTime plus its variance.
            particle->LifeTime = parent.LifeTime + parent.LifeTimeVariance * (float)random.NextDouble();
            var oneOverLifeTime = 1.0f / particle->LifeTime;

            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            particle->SizeX = parent.StartSize.X + parent.StartSizeVariance.X * random2;
            random2 = 1.0f - (float)random.NextDouble() * 2.0f;
            // The per-second delta is (end - start) / lifetime, so size reaches its end value as
            // the lifetime runs out; for example, start 10, end 30 and 2 s give 10 per second.
            particle->DeltaSizeX = (parent.EndSize.X + parent.EndSizeVariance.X * random2 - particle->SizeX) * oneOverLifeTime;
        }
    }
}
