/*
 * Advances a layer of Particle1441864 records by one frame and spawns new ones in the layer's
 * pinned byte buffer. Update ages live particles through StepParticle, swapping dead ones out with
 * the last record, then lets each emitter context spawn particles at fixed intervals. Each spawned
 * record is filled by InitParticle and aged by its share of the frame. Motion combines
 * per-particle radial and tangential acceleration with the Emitter's gravity. Only alpha, rotation
 * and horizontal size are animated toward sampled end values.
 */
using System;
using System.Runtime.InteropServices;

using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater1442040
        : LayerUpdater
    {
        /// <summary>
        /// Byte size of one Particle1441864 in unmanaged layout, the stride used when ParticlesData
        /// is cast to a particle pointer.
        /// </summary>
        public override int ParticleSize { get { return Marshal.SizeOf(typeof(Particle1441864)); } }

        public override unsafe void Update(
            Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Milliseconds to seconds; all speeds, accelerations and deltas are per second.
            float timeInSeconds = frameTime * 0.001f;
            fixed (byte* p = layer.ParticlesData)
            {
                Particle1441864* particles = (Particle1441864*)p;
                for (int i = 0; i < layer.ParticlesCount; i++)
                {
                    if (!StepParticle(layer.Emitter, particles + i, timeInSeconds))
                    {
                        // swap
                        layer.ParticlesCount--;
                        particles[i] = particles[layer.ParticlesCount];
                        // The moved record in slot i has not been stepped this frame, so the index
                        // is rewound to process it; particle order is not preserved.
                        i--;
                    }
                }
                // Emit new particles
                Emitter description = layer.Emitter;
                EmitterContext[] emitters = layer.EmitterContexts;
                uint maxParticles = (uint)description.ParticleLimit;
                // Capping at Capacity keeps spawned records, written just past the live ones,
                // inside the buffer.
                if (maxParticles > layer.Capacity) maxParticles = (uint)layer.Capacity;
                float emitFrequency = description.EmissionRate;
                // The spawn interval in seconds is read from EmissionRate; a value of zero or less
                // disables spawning for this layer.
                if (emitFrequency > 0)
                {
                    for (int emitter = 0; emitter < layer.EmittersCount; emitter++)
                    {
                        float emitDuration = (emitters[emitter].ElapsedTime += timeInSeconds);
                        if (description.Duration == -1.0F || emitDuration <= description.Duration)
                        {
                            // Example: interval 0.05, carried 0.02 and a 0.1 s frame give 0.12,
                            // spawning two particles aged about 0.07 and 0.02 and carrying about
                            // 0.02.
                            float emitCounter = emitters[emitter].EmitCount + timeInSeconds;
                            while (emitCounter >= emitFrequency && layer.ParticlesCount < maxParticles)
                            {
                                emitCounter -= emitFrequency;
                                InitParticle(random, layer, ref emitters[emitter].Position, ref origin, ref transform, particles + layer.ParticlesCount);
                                // A particle whose lifetime is shorter than its catch-up age is
                                // never counted, and the next spawn overwrites its slot.
                                if (StepParticle(description, particles + layer.ParticlesCount, emitCounter))
                                {
                                    layer.ParticlesCount++;
                                }
                            }
                            // Runs only if the particle limit cut the loop short, dropping whole
                            // intervals so a stored backlog does not come out as a burst.
                            if (emitCounter >= emitFrequency) emitCounter %= emitFrequency;
                            emitters[emitter].EmitCount = emitCounter;
                        }
                    }
                }
            }
        }

        protected unsafe bool StepParticle(Emitter description, Particle1441864* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0F)
            {
                Vector2D accel = new Vector2D();
                // Radial and tangential terms need a direction from Position's zero point, so they
                // are skipped when Position is exactly zero; gravity still applies.
                if (particle->Position.X != 0.0F || particle->Position.Y != 0.0F)
                {
                    Vector2D nPos;
                    Vector2D.Normalize(ref particle->Position, out nPos);
                    // A quarter turn of the unit radial vector, e.g. (1, 0) becomes (0, -1),
                    // giving the tangential direction.
                    Vector2D nPosP = new Vector2D(nPos.Y, -nPos.X);
                    nPos.X *= particle->RadialAccel;
                    nPos.Y *= particle->RadialAccel;
                    nPosP.X *= particle->TangentialAccel;
                    nPosP.Y *= particle->TangentialAccel;
                    accel.X = nPos.X + nPosP.X;
                    accel.Y = nPos.Y + nPosP.Y;
                }
                // Gravity is added after the radial and tangential parts, so every particle of the
                // layer gets the same constant pull.
                accel.X += description.Gravity.X;
                accel.Y += description.Gravity.Y;
                // Direction is updated before Position, and the new Direction moves the particle
                // within the same step.
                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                // Rotate changes linearly at DeltaRotate per second, in whatever units StartRotate
                // and EndRotate use.
                particle->Rotate += particle->DeltaRotate * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                return true;
            }
            return false;
        }

        protected unsafe void InitParticle(
            Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform,
            Particle1441864* particle)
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
            // The offset of the emitter position from origin goes through the matrix without
            // translation, so Position is measured from the point origin maps to.
            particle->Position.X = transform.A * origPos.X + transform.B * origPos.Y;
            particle->Position.Y = transform.C * origPos.X + transform.D * origPos.Y;
            
            // Direction
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            // Degrees in, radians out: Angle 0 with variance 45 gives headings between -45 and 45
            // degrees.
            float ang = MathHelper.ToRadians(description.Angle + description.AngleVariance * rr);
            Vector2D origDir = new Vector2D(MathHelper.Cos(ang), MathHelper.Sin(ang));
            particle->Direction.X = transform.A * origDir.X + transform.B * origDir.Y;
            particle->Direction.Y = transform.C * origDir.X + transform.D * origDir.Y;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            float ss = description.Speed + description.SpeedVariance * rr;
            // The transformed heading is multiplied by the sampled speed, so a scaling transform
            // also scales velocity.
            particle->Direction.X *= ss;
            particle->Direction.Y *= ss;
            
            // Radial accel
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            // Each particle keeps its own radial and tangential values, drawn once here within
            // plus or minus the variance.
            particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * rr;
            
            // Tangential accel
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * rr;
            
            // Life time
            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
            // LifeTime falls between the base value and base plus variance; the reciprocal spreads
            // each start-to-end change over that lifetime.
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
            // Example: Rotate starting at 0, sampled end 180 and LifeTime 3 give DeltaRotate 60
            // per second.
            particle->DeltaRotate = ((description.EndRotate + description.EndRotateVariance * rr) - particle->Rotate) * lifeTime1;
        }
    }
}
