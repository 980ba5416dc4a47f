/*
 * Advances one layer of Particle1278024 records by a frame and spawns new ones, working directly
 * on the layer's pinned byte buffer. Update ages live particles through StepParticle, removes the
 * dead ones by swapping in the last record, and then lets each emitter context spawn particles at
 * fixed intervals. Each new slot is filled by InitParticle and aged by the part of the frame since
 * its birth. Motion comes from per-particle radial and tangential acceleration, measured against
 * the particle's own Position, rather than gravity. Green, blue, alpha and horizontal size fade
 * toward sampled end values.
 */
using System;
using System.Runtime.InteropServices;

using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater1278072
        : LayerUpdater
    {
        /// <summary>
        /// Unmanaged byte size of one Particle1278024; Update reads ParticlesData with exactly this
        /// stride.
        /// </summary>
        public override int ParticleSize { get { return Marshal.SizeOf(typeof(Particle1278024)); } }

        public override unsafe void Update(
            Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            float timeInSeconds = frameTime * 0.001f;
            // Pinning keeps the garbage collector from moving the byte array while raw particle
            // pointers into it are in use.
            fixed (byte* p = layer.ParticlesData)
            {
                Particle1278024* particles = (Particle1278024*)p;
                for (int i = 0; i < layer.ParticlesCount; i++)
                {
                    // A dead particle is replaced by the last live record, and the count shrinks;
                    // the loop index steps back so the moved record is aged too.
                    if (!StepParticle(layer.Emitter, particles + i, timeInSeconds))
                    {
                        // swap
                        layer.ParticlesCount--;
                        particles[i] = particles[layer.ParticlesCount];
                        i--;
                    }
                }
                // Emit new particles
                Emitter description = layer.Emitter;
                EmitterContext[] emitters = layer.EmitterContexts;
                uint maxParticles = (uint)description.ParticleLimit;
                // The limit is clamped to Capacity so the slot at particles + ParticlesCount used
                // for spawning never runs past the buffer's capacity.
                if (maxParticles > layer.Capacity) maxParticles = (uint)layer.Capacity;
                float emitFrequency = description.EmissionRate;
                if (emitFrequency > 0)
                {
                    for (int emitter = 0; emitter < layer.EmittersCount; emitter++)
                    {
                        float emitDuration = (emitters[emitter].ElapsedTime += timeInSeconds);
                        // A Duration of -1 keeps the emitter running forever; otherwise it spawns
                        // only while its accumulated ElapsedTime is at most Duration, and its
                        // EmitCount stops changing afterwards.
                        if (description.Duration == -1.0F || emitDuration <= description.Duration)
                        {
                            float emitCounter = emitters[emitter].EmitCount + timeInSeconds;
                            while (emitCounter >= emitFrequency && layer.ParticlesCount < maxParticles)
                            {
                                emitCounter -= emitFrequency;
                                InitParticle(random, layer, ref emitters[emitter].Position, ref origin, ref transform, particles + layer.ParticlesCount);
                                // The leftover counter is how long ago this particle was due, so
                                // it is aged by that much; only a surviving particle is counted,
                                // otherwise the same slot is refilled.
                                if (StepParticle(description, particles + layer.ParticlesCount, emitCounter))
                                {
                                    layer.ParticlesCount++;
                                }
                            }
                            // Only reachable when the limit halted spawning; trimming to below one
                            // interval stops a stored backlog from bursting out once slots free.
                            if (emitCounter >= emitFrequency) emitCounter %= emitFrequency;
                            emitters[emitter].EmitCount = emitCounter;
                        }
                    }
                }
            }
        }

        protected unsafe bool StepParticle(Emitter description, Particle1278024* particle, float timeInSeconds)
        {
            // A particle survives while its lifetime stays at or above zero after subtracting this
            // step.
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0F)
            {
                Vector2D accel = new Vector2D();
                // The guard skips normalization at the zero vector, where there is no radial
                // direction, leaving the acceleration zero for that step.
                if (particle->Position.X != 0.0F || particle->Position.Y != 0.0F)
                {
                    Vector2D nPos;
                    Vector2D.Normalize(ref particle->Position, out nPos);
                    // The perpendicular is the unit radial vector turned a quarter turn. Example:
                    // Position (3, 4) gives radial (0.6, 0.8) and perpendicular (0.8, -0.6).
                    // RadialAccel 10 and TangentialAccel 5 then give accel (10, 5).
                    Vector2D nPosP = new Vector2D(nPos.Y, -nPos.X);
                    nPos.X *= particle->RadialAccel;
                    nPos.Y *= particle->RadialAccel;
                    nPosP.X *= particle->TangentialAccel;
                    nPosP.Y *= particle->TangentialAccel;
                    accel.X = nPos.X + nPosP.X;
                    accel.Y = nPos.Y + nPosP.Y;
                }
                // Semi-implicit step: Direction takes the acceleration first, and Position then
                // moves with the updated Direction.
                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                // Only green, blue, alpha and horizontal size change here; each delta is a
                // per-second rate fixed at spawn.
                particle->ColorG += particle->DeltaColorG * timeInSeconds;
                particle->ColorB += particle->DeltaColorB * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                return true;
            }
            return false;
        }

        protected unsafe void InitParticle(
            Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform,
             Particle1278024* particle)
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
            // Position is the emitter offset from origin passed through the transform's 2x2 part,
            // so the radial acceleration is measured from the point that origin maps to.
            particle->Position.X = transform.A * origPos.X + transform.B * origPos.Y;
            particle->Position.Y = transform.C * origPos.X + transform.D * origPos.Y;
            
            // Direction
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            // Angle and AngleVariance are in degrees; Angle 90 with variance 10 gives headings
            // from 80 to 100 degrees.
            float ang = MathHelper.ToRadians(description.Angle + description.AngleVariance * rr);
            Vector2D origDir = new Vector2D(MathHelper.Cos(ang), MathHelper.Sin(ang));
            particle->Direction.X = transform.A * origDir.X + transform.B * origDir.Y;
            particle->Direction.Y = transform.C * origDir.X + transform.D * origDir.Y;
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            float ss = description.Speed + description.SpeedVariance * rr;
            // The heading is scaled after the matrix, so any scale in the transform multiplies the
            // sampled speed.
            particle->Direction.X *= ss;
            particle->Direction.Y *= ss;
            
            // Radial accel
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            // Positive RadialAccel pushes away from the zero point of Position and negative pulls
            // toward it, each particle getting its own value within plus or minus the variance.
            particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * rr;
            
            // Tangential accel
            rr = 1.0F - (float)random.NextDouble() * 2.0F;
            particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * rr;
            
            // Life time
            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
            // The lifetime only grows by up to LifeTimeVariance; its reciprocal converts
            // start-to-end differences into per-second deltas.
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
            // Example: start blue 0.5, sampled end blue 1 and LifeTime 4 give DeltaColorB 0.125
            // per second.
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
        }
    }
}
