/*
 * Advances one particle layer by a frame and spawns new particles for it, keeping each particle as
 * a Particle1228808 record packed into the layer's byte buffer. Update first ages every live
 * particle with StepParticle and compacts out the dead ones. Each emitter context then spawns
 * particles at fixed intervals: InitParticle fills each new slot, and StepParticle ages it by the
 * part of the frame since its birth. InitParticle turns the Emitter's base-plus-variance settings
 * into start values and per-second deltas. StepParticle applies those deltas along with gravity to
 * red, green, alpha and horizontal size.
 */
using System;
using System.Runtime.InteropServices;

using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater1228984
        : LayerUpdater
    {
        /// <summary>
        /// Unmanaged byte size of one Particle1228808, the stride Update relies on when it reads
        /// ParticlesData as an array of that struct.
        /// </summary>
        public override int ParticleSize { get { return Marshal.SizeOf(typeof(Particle1228808)); } }

        public override unsafe void Update(
            Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // frameTime is taken in milliseconds and every rate below is per second, so a 16 ms
            // frame steps by 0.016.
            float timeInSeconds = frameTime * 0.001f;
            fixed (byte* p = layer.ParticlesData)
            {
                Particle1228808* particles = (Particle1228808*)p;
                for (int i = 0; i < layer.ParticlesCount; i++)
                {
                    if (!StepParticle(layer.Emitter, particles + i, timeInSeconds))
                    {
                        // swap
                        layer.ParticlesCount--;
                        particles[i] = particles[layer.ParticlesCount];
                        // Slot i now holds the record moved from the end, which has not been aged
                        // this frame, so it is checked again; this removal does not keep particle
                        // order.
                        i--;
                    }
                }
                // Emit new particles
                Emitter description = layer.Emitter;
                EmitterContext[] emitters = layer.EmitterContexts;
                uint maxParticles = (uint)description.ParticleLimit;
                if (maxParticles > layer.Capacity) maxParticles = (uint)layer.Capacity;
                float emitFrequency = description.EmissionRate;
                // EmissionRate is used as the interval in seconds between spawns; zero or a
                // negative value turns off emission for every emitter.
                if (emitFrequency > 0)
                {
                    for (int emitter = 0; emitter < layer.EmittersCount; emitter++)
                    {
                        float emitDuration = (emitters[emitter].ElapsedTime += timeInSeconds);
                        if (description.Duration == -1.0F || emitDuration <= description.Duration)
                        {
                            // EmitCount carries unspent time between frames. Example: interval
                            // 0.1, carried 0.05 and a 0.25 s frame give 0.30, which spawns three
                            // particles aged roughly 0.2, 0.1 and 0 and carries about 0 forward.
                            float emitCounter = emitters[emitter].EmitCount + timeInSeconds;
                            while (emitCounter >= emitFrequency && layer.ParticlesCount < maxParticles)
                            {
                                emitCounter -= emitFrequency;
                                InitParticle(random, layer, ref emitters[emitter].Position, ref origin, ref transform, particles + layer.ParticlesCount);
                                // Aging by the leftover counter spreads births through the frame
                                // instead of bunching them at its end; if the particle's lifetime
                                // is shorter than that age, the count is not raised and the slot
                                // is reused.
                                if (StepParticle(description, particles + layer.ParticlesCount, emitCounter))
                                {
                                    layer.ParticlesCount++;
                                }
                            }
                            // True only when the particle limit stopped the loop; the backlog is
                            // cut below one interval so it is not released as a burst later, e.g.
                            // 0.35 with interval 0.1 becomes about 0.05.
                            if (emitCounter >= emitFrequency) emitCounter %= emitFrequency;
                            emitters[emitter].EmitCount = emitCounter;
                        }
                    }
                }
            }
        }

        protected unsafe bool StepParticle(Emitter description, Particle1228808* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0F)
            {
                Vector2D accel = new Vector2D();
                accel.X += description.Gravity.X;
                accel.Y += description.Gravity.Y;
                // Velocity changes before position, and position then moves with the new velocity.
                // Example: gravity Y 100, dt 0.1 and Direction Y 0 give Direction Y 10 and a move
                // of 1.
                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                particle->ColorR += particle->DeltaColorR * timeInSeconds;
                particle->ColorG += particle->DeltaColorG * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                return true;
            }
            return false;
        }

        protected unsafe void InitParticle(
            Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform,
             Particle1228808* particle)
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
            // Only the 2x2 part of the transform is applied, to the emitter's offset from origin,
            // with no translation. With the identity matrix, EmitterPosition (10, 0), origin (4,
            // 0) and zero variance, Position is (6, 0).
            particle->Position.X = transform.A * origPos.X + transform.B * origPos.Y;
            particle->Position.Y = transform.C * origPos.X + transform.D * origPos.Y;
            
            // Direction
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            float ang = MathHelper.ToRadians(description.Angle + description.AngleVariance * rr);
            Vector2D origDir = new Vector2D(MathHelper.Cos(ang), MathHelper.Sin(ang));
            particle->Direction.X = transform.A * origDir.X + transform.B * origDir.Y;
            particle->Direction.Y = transform.C * origDir.X + transform.D * origDir.Y;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            float ss = description.Speed + description.SpeedVariance * rr;
            particle->Direction.X *= ss;
            particle->Direction.Y *= ss;
            
            // Life time
            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
            // LifeTimeVariance is only added, between 0 and the full variance, so LifeTime 2 with
            // variance 1 gives 2 to 3 seconds; the reciprocal turns start-to-end spans into
            // per-second deltas.
            float lifeTime1 = 1.0F / particle->LifeTime;
            
            // Colors
            ColorF start = description.StartColor;
            ColorF end = description.EndColor;

            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->ColorR = start.R + description.StartColorVariance.R * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            // Example: start red 1, sampled end red 0.2 and LifeTime 2 give DeltaColorR -0.4,
            // which StepParticle accumulates to 0.2 as the lifetime runs out.
            particle->DeltaColorR = ((end.R + description.EndColorVariance.R * rr) - particle->ColorR) * lifeTime1;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->ColorG = start.G + description.StartColorVariance.G * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->DeltaColorG = ((end.G + description.EndColorVariance.G * rr) - particle->ColorG) * lifeTime1;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->ColorA = start.A + description.StartColorVariance.A * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->DeltaColorA = ((end.A + description.EndColorVariance.A * rr) - particle->ColorA) * lifeTime1;
            
            // Sizes
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->DeltaSizeX = ((description.EndSize.X + description.EndSizeVariance.X * rr) - particle->SizeX) * lifeTime1;
        }
    }
}
