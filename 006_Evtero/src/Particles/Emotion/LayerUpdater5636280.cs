/*
 * Advances a layer of Particle5636104 records by one frame and spawns new ones in the layer's
 * pinned byte buffer. Update ages every live particle with StepParticle, swaps dead ones out with
 * the last record, and then lets each emitter context spawn at a fixed interval. Each new record
 * is filled by InitParticle and aged by its share of the frame. Particles fall under the Emitter's
 * gravity. Alpha, rotation and horizontal size move toward sampled end values, and a frame counter
 * advances at a per-particle speed.
 */
using System;
using System.Runtime.InteropServices;

using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater5636280
        : LayerUpdater
    {
        /// <summary>
        /// Byte size of one Particle5636104 in unmanaged layout, the stride Update uses over
        /// ParticlesData.
        /// </summary>
        public override int ParticleSize { get { return Marshal.SizeOf(typeof(Particle5636104)); } }

        public override unsafe void Update(
            Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            float timeInSeconds = frameTime * 0.001f;
            // The byte array is pinned so its raw particle pointers stay valid for the whole
            // update.
            fixed (byte* p = layer.ParticlesData)
            {
                Particle5636104* particles = (Particle5636104*)p;
                for (int i = 0; i < layer.ParticlesCount; i++)
                {
                    if (!StepParticle(layer.Emitter, particles + i, timeInSeconds))
                    {
                        // swap
                        layer.ParticlesCount--;
                        particles[i] = particles[layer.ParticlesCount];
                        // Rewinding i makes the loop step the record just moved into this slot;
                        // particle order is not kept.
                        i--;
                    }
                }
                // Emit new particles
                Emitter description = layer.Emitter;
                EmitterContext[] emitters = layer.EmitterContexts;
                uint maxParticles = (uint)description.ParticleLimit;
                // Spawning writes at particles + ParticlesCount, so the limit is clamped to
                // Capacity.
                if (maxParticles > layer.Capacity) maxParticles = (uint)layer.Capacity;
                float emitFrequency = description.EmissionRate;
                if (emitFrequency > 0)
                {
                    for (int emitter = 0; emitter < layer.EmittersCount; emitter++)
                    {
                        float emitDuration = (emitters[emitter].ElapsedTime += timeInSeconds);
                        // Duration -1 means no end; otherwise spawning stops once ElapsedTime
                        // passes Duration.
                        if (description.Duration == -1.0F || emitDuration <= description.Duration)
                        {
                            float emitCounter = emitters[emitter].EmitCount + timeInSeconds;
                            while (emitCounter >= emitFrequency && layer.ParticlesCount < maxParticles)
                            {
                                // EmissionRate is consumed as an interval in seconds: each spawn
                                // uses up one interval of accumulated time.
                                emitCounter -= emitFrequency;
                                InitParticle(random, layer, ref emitters[emitter].Position, ref origin, ref transform, particles + layer.ParticlesCount);
                                // Aging by the remaining counter places births through the frame;
                                // a particle that would already be dead is not counted and its
                                // slot is reused.
                                if (StepParticle(description, particles + layer.ParticlesCount, emitCounter))
                                {
                                    layer.ParticlesCount++;
                                }
                            }
                            // Reached only when the particle limit stopped spawning; the stored
                            // time is cut below one interval to avoid a later burst.
                            if (emitCounter >= emitFrequency) emitCounter %= emitFrequency;
                            emitters[emitter].EmitCount = emitCounter;
                        }
                    }
                }
            }
        }

        protected unsafe bool StepParticle(Emitter description, Particle5636104* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0F)
            {
                Vector2D accel = new Vector2D();
                // Gravity is the only acceleration, the same for every particle of the layer.
                accel.X += description.Gravity.X;
                accel.Y += description.Gravity.Y;
                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->Rotate += particle->DeltaRotate * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                // Frame is not wrapped here. Example: Frame 2, FrameSpeed 12 and a 0.5 s step give
                // Frame 8.
                particle->Frame += timeInSeconds * particle->FrameSpeed;
                return true;
            } else return false;
        }

        protected unsafe void InitParticle(
            Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform,
             Particle5636104* particle)
        {
            // Emit position
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;
            
            // Position
            Emitter description = layer.Emitter;
            float rr = (float)random.NextDouble();
            Vector2D origPos;
            origPos.X = description.PositionVariance.X * ((rr * 2.0F) - 1.0F) + description.EmitterPosition.X - origin.X;
            rr = (float)random.NextDouble();
            origPos.Y = description.PositionVariance.Y * ((rr * 2.0F) - 1.0F) + description.EmitterPosition.Y - origin.Y;
            particle->Position.X = transform.A * origPos.X + transform.B * origPos.Y;
            // Position is the emitter offset from origin passed through the 2x2 part of the
            // transform, with no translation term.
            particle->Position.Y = transform.C * origPos.X + transform.D * origPos.Y;
            
            // Direction
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            float ang = MathHelper.ToRadians(description.Angle + description.AngleVariance * rr);
            Vector2D origDir = new Vector2D(MathHelper.Cos(ang), MathHelper.Sin(ang));
            particle->Direction.X = transform.A * origDir.X + transform.B * origDir.Y;
            // The unit heading from the degree angle shares the position's matrix, so a scaled
            // transform also scales velocity.
            particle->Direction.Y = transform.C * origDir.X + transform.D * origDir.Y;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            float ss = description.Speed + description.SpeedVariance * rr;
            particle->Direction.X *= ss;
            particle->Direction.Y *= ss;
            
            // Life time
            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
            // LifeTime only extends upward by up to LifeTimeVariance; the reciprocal turns
            // start-to-end differences into per-second deltas.
            float lifeTime1 = 1.0F / particle->LifeTime;
            
            // Colors
            ColorF start = description.StartColor;
            ColorF end = description.EndColor;

            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->ColorA = start.A + description.StartColorVariance.A * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->DeltaColorA = ((end.A + description.EndColorVariance.A * rr) - particle->ColorA) * lifeTime1;
            
            // Sizes
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->DeltaSizeX = ((description.EndSize.X + description.EndSizeVariance.X * rr) - particle->SizeX) * lifeTime1;

            // Rotation
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->Rotate = description.StartRotate + description.StartRotateVariance * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            // Example: Rotate 10, sampled end 70 and LifeTime 2 give DeltaRotate 30 per second.
            particle->DeltaRotate = ((description.EndRotate + description.EndRotateVariance * rr) - particle->Rotate) * lifeTime1;

            // Frame
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->Frame = description.StartFrame + description.StartFrameVariance * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            // FrameSpeed is frames per second added to Frame in every step, sampled once per
            // particle within plus or minus its variance.
            particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * rr;
        }
    }
}
