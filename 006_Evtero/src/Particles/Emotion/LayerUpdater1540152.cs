/*
 * Advances a layer of Particle1540104 records by one frame and spawns new ones inside the layer's
 * pinned byte buffer. Update ages live particles with StepParticle, removing dead ones by moving
 * the last record into their slot. Each emitter context then spawns particles at a fixed interval,
 * with InitParticle filling each record and a catch-up step aging it. StepParticle applies no
 * acceleration, so every particle keeps the velocity it was given at spawn. Green, blue, alpha,
 * rotation and horizontal size move linearly toward sampled end values.
 */
using System;
using System.Runtime.InteropServices;

using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater1540152
        : LayerUpdater
    {
        /// <summary>
        /// Unmanaged size in bytes of one Particle1540104, matching the pointer stride Update uses
        /// over ParticlesData.
        /// </summary>
        public override int ParticleSize { get { return Marshal.SizeOf(typeof(Particle1540104)); } }

        public override unsafe void Update(
            Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // frameTime is in milliseconds; a 33 ms frame becomes a 0.033 s step.
            float timeInSeconds = frameTime * 0.001f;
            fixed (byte* p = layer.ParticlesData)
            {
                Particle1540104* particles = (Particle1540104*)p;
                for (int i = 0; i < layer.ParticlesCount; i++)
                {
                    if (!StepParticle(layer.Emitter, particles + i, timeInSeconds))
                    {
                        // swap
                        layer.ParticlesCount--;
                        particles[i] = particles[layer.ParticlesCount];
                        // The record copied into slot i is still unstepped, so i is rewound to
                        // handle it; when i was the last slot the loop simply ends.
                        i--;
                    }
                }
                // Emit new particles
                Emitter description = layer.Emitter;
                EmitterContext[] emitters = layer.EmitterContexts;
                uint maxParticles = (uint)description.ParticleLimit;
                // Clamping to Capacity keeps spawned records within the buffer even when the
                // Emitter's limit is larger.
                if (maxParticles > layer.Capacity) maxParticles = (uint)layer.Capacity;
                float emitFrequency = description.EmissionRate;
                if (emitFrequency > 0)
                {
                    for (int emitter = 0; emitter < layer.EmittersCount; emitter++)
                    {
                        float emitDuration = (emitters[emitter].ElapsedTime += timeInSeconds);
                        // Duration -1 means the emitter spawns indefinitely; ElapsedTime keeps
                        // growing after Duration is passed, keeping the emitter silent from then
                        // on.
                        if (description.Duration == -1.0F || emitDuration <= description.Duration)
                        {
                            // Example: interval 0.2, carried 0.15 and a 0.1 s frame give 0.25, one
                            // spawn aged about 0.05, with 0.05 carried forward.
                            float emitCounter = emitters[emitter].EmitCount + timeInSeconds;
                            while (emitCounter >= emitFrequency && layer.ParticlesCount < maxParticles)
                            {
                                emitCounter -= emitFrequency;
                                // The new record goes into the first free slot and becomes live
                                // only if the following step leaves it alive.
                                InitParticle(random, layer, ref emitters[emitter].Position, ref origin, ref transform, particles + layer.ParticlesCount);
                                if (StepParticle(description, particles + layer.ParticlesCount, emitCounter))
                                {
                                    layer.ParticlesCount++;
                                }
                            }
                            // Only true if the limit stopped spawning; whole intervals are
                            // discarded so no burst follows once room appears.
                            if (emitCounter >= emitFrequency) emitCounter %= emitFrequency;
                            emitters[emitter].EmitCount = emitCounter;
                        }
                    }
                }
            }
        }

        protected unsafe bool StepParticle(Emitter description, Particle1540104* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0F)
            {
                // accel stays zero here, so Direction is unchanged and each particle travels in a
                // straight line at its spawn velocity.
                Vector2D accel = new Vector2D();
                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                // Each delta is per second, set at spawn so the value reaches its sampled end when
                // LifeTime reaches zero.
                particle->ColorG += particle->DeltaColorG * timeInSeconds;
                particle->ColorB += particle->DeltaColorB * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->Rotate += particle->DeltaRotate * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                return true;
            }
            return false;
        }

        protected unsafe void InitParticle(
            Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform,
             Particle1540104* particle)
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
            // Only the 2x2 part of the transform is applied, to the emitter position minus origin,
            // with no translation added.
            particle->Position.X = transform.A * origPos.X + transform.B * origPos.Y;
            particle->Position.Y = transform.C * origPos.X + transform.D * origPos.Y;
            
            // Direction
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            float ang = MathHelper.ToRadians(description.Angle + description.AngleVariance * rr);
            Vector2D origDir = new Vector2D(MathHelper.Cos(ang), MathHelper.Sin(ang));
            particle->Direction.X = transform.A * origDir.X + transform.B * origDir.Y;
            particle->Direction.Y = transform.C * origDir.X + transform.D * origDir.Y;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            // Speed varies by up to SpeedVariance either way; with no acceleration this speed
            // holds for the particle's whole life.
            float ss = description.Speed + description.SpeedVariance * rr;
            particle->Direction.X *= ss;
            particle->Direction.Y *= ss;
            
            // Life time
            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
            // LifeTime is base plus up to LifeTimeVariance, never less than the base; its
            // reciprocal scales every delta below.
            float lifeTime1 = 1.0F / particle->LifeTime;
            
            // Colors
            ColorF start = description.StartColor;
            ColorF end = description.EndColor;

            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->ColorG = start.G + description.StartColorVariance.G * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->DeltaColorG = ((end.G + description.EndColorVariance.G * rr) - particle->ColorG) * lifeTime1;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->ColorB = start.B + description.StartColorVariance.B * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            // Example: start blue 0.8, sampled end blue 0 and LifeTime 2 give DeltaColorB -0.4 per
            // second.
            particle->DeltaColorB = ((end.B + description.EndColorVariance.B * rr) - particle->ColorB) * lifeTime1;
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
            // Rotation gets its own start and end samples, and the difference per second of
            // lifetime becomes DeltaRotate.
            particle->Rotate = description.StartRotate + description.StartRotateVariance * rr;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->DeltaRotate = ((description.EndRotate + description.EndRotateVariance * rr) - particle->Rotate) * lifeTime1;
        }
    }
}
