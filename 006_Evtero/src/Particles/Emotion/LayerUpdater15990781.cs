/*
 * Advances one particle layer by a frame in place, spawns new particles, and mirrors each live
 * particle as an emitter in a second birth layer. Update first steps every live particle through
 * StepParticle and compacts out the dead ones. It then spawns queued burst particles, then spawns
 * particles at the emitter's rate from accumulated time, with InitParticle filling each new slot.
 * Particles are Particle7585864 structs packed into the layer's byte buffer and reached through a
 * pinned pointer. Each particle add or removal is matched by an emitter add or removal in the
 * birth layer at the same point, so the two lists stay aligned by index.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater15990781 : LayerUpdater
    {
        /// <summary>
        /// Stride of one particle in ParticlesData. Update reinterprets that buffer as an array of
        /// Particle7585864, so the buffer holds particles back to back at this size.
        /// </summary>
        public override int ParticleSize
        {
            get
            {
                return Marshal.SizeOf(typeof(Particle7585864));
            }
        }

        /// <summary>
        /// frameTime is in milliseconds. The particle count, the emitter contexts and the birth
        /// layer are all changed in place. Stepping runs before spawning, so particles born this
        /// frame do not also receive the full frame step.
        /// </summary>
        public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Example: a 16 ms frame gives 0.016 s. Rates, lifetimes and velocities below are all
            // applied in seconds.
            float timeInSeconds = frameTime * 0.001f;

            // Pinning keeps the managed array from moving while raw pointers into it are in use,
            // so every pointer below is valid only inside this block.
            fixed(byte * bytes = layer.ParticlesData)
            {
                Particle7585864 * particles = (Particle7585864 *)bytes;
                Layer birthLayer = layer.BirthLayer;

                for(int i = 0; i < layer.ParticlesCount; i++)
                {
                    // StepParticle returns false once the particle's lifetime drops below zero.
                    if(!StepParticle(layer.Emitter, particles + i, timeInSeconds))
                    {
                        // Removal drops the birth-layer emitter at the same index. It then moves
                        // the last particle into slot i and shrinks the count, so particle order
                        // is not kept. Decrementing i makes the loop step the moved particle in
                        // this same pass.
                        birthLayer.RemoveEmitter(i);
                        layer.ParticlesCount--;
                        particles[i] = particles[layer.ParticlesCount];
                        i--;
                    }
                    else
                    {
                        // The birth-layer emitter follows its particle, placed at the spawn point
                        // plus the particle's current offset. This relies on emitter i belonging
                        // to particle i.
                        birthLayer.EmitterContexts[i].Position = particles[i].EmitPosition + particles[i].Position;
                    }
                }

                Emitter description = layer.Emitter;
                EmitterContext[] contexts = layer.EmitterContexts;
                // The effective limit is the smaller of ParticleLimit and Capacity. Spawning only
                // happens while ParticlesCount is under this limit, which keeps writes at index
                // ParticlesCount within Capacity.
                uint limit = (uint)description.ParticleLimit;
                
                if(limit > layer.Capacity)
                {
                    limit = layer.Capacity;
                }

                // Burst emission spends each context's pending EmitParticleCount one particle at a
                // time, regardless of EmissionRate. Anything that does not fit under the limit
                // stays queued for a later frame. Burst particles are not stepped, so they start
                // exactly in their initial state.
                for(int i = 0; i < layer.EmittersCount; i++)
                {
                    while(contexts[i].EmitParticleCount > 0 && layer.ParticlesCount < limit)
                    {
                        InitParticle(random, layer, ref contexts[i].Position, ref origin, ref transform, particles +  layer.ParticlesCount);
                        birthLayer.AddEmitter(particles[layer.ParticlesCount].EmitPosition + particles[layer.ParticlesCount].Position);
                        layer.ParticlesCount++;
                        contexts[i].EmitParticleCount--;
                    }
                }

                // EmissionRate acts as seconds between particles: emitCount accumulates time, and
                // one particle is made per rate seconds. A rate of zero or less turns continuous
                // emission off and also stops ElapsedTime from advancing.
                float rate = description.EmissionRate;

                if(rate > 0.0f)
                {
                    for(int i = 0; i < layer.EmittersCount; i++)
                    {
                        // The ref makes the addition update the context entry itself. ElapsedTime
                        // keeps growing even after Duration has passed.
                        ref float elapsed = ref contexts[i].ElapsedTime;
                        float elapsedTime = elapsed += timeInSeconds;

                        // A Duration of -1 means the emitter never stops. Otherwise emission ends
                        // once the accumulated elapsed time exceeds Duration.
                        if(description.Duration == -1.0f || elapsedTime <= description.Duration)
                        {
                            float emitCount = contexts[i].EmitCount + timeInSeconds;
                        
                            // Example: rate 0.1, a carried EmitCount of 0.05 and a 0.27 s frame
                            // give 0.32. The loop spawns three particles aged 0.22, 0.12 and 0.02
                            // s and carries 0.02 into the next frame. Each new particle is stepped
                            // by the time left after its spawn point, so particles born earlier in
                            // the frame have already moved further.
                            while(emitCount >= rate && layer.ParticlesCount < limit)
                            {
                                emitCount -= rate;
                                InitParticle(random, layer, ref contexts[i].Position, ref origin, ref transform, particles +  layer.ParticlesCount);
                            
                                // If this catch-up step already uses up the particle's lifetime,
                                // the count is not raised and no birth emitter is added. The slot
                                // is then overwritten by the next spawn.
                                if(StepParticle(description, particles + layer.ParticlesCount, emitCount))
                                {
                                    birthLayer.AddEmitter(particles[layer.ParticlesCount].EmitPosition + particles[layer.ParticlesCount].Position);
                                    layer.ParticlesCount++;
                                }
                            }
                        
                            // This is reached only when the limit stopped the loop. The backlog is
                            // cut to its remainder, so at most one interval carries over. Example:
                            // 0.32 with rate 0.1 becomes about 0.02.
                            if(emitCount >= rate)
                            {
                                emitCount = emitCount % rate;
                            }
                                
                            contexts[i].EmitCount = emitCount;
                        }
                    }    
                }
            }
        }

        /// <summary>
        /// Advances one particle by timeInSeconds and reports whether it is still alive. Once its
        /// lifetime goes below zero, nothing else is changed and it returns false. Position is an
        /// offset from the emit point, and radial and tangential acceleration are measured around
        /// that point.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle7585864 * particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            
            if(particle->LifeTime >= 0.0f)
            {
                Vector2D resultam = Vector2D.Zero;

                // Radial acceleration acts along the unit vector from the emit point to the
                // particle, and tangential acceleration acts along its perpendicular. At the exact
                // center there is no direction, so both are skipped rather than normalizing a zero
                // vector.
                if(particle->Position.X != 0.0f || particle->Position.Y != 0.0f)
                {   
                    Vector2D tangent;
                    Vector2D.Normalize(ref particle->Position, out tangent);
                    Vector2D normal = new Vector2D(tangent.Y, -tangent.X);

                    tangent.X *= particle->RadialAccel;
                    tangent.Y *= particle->RadialAccel;
                    normal.X *= particle->TangentialAccel;
                    normal.Y *= particle->TangentialAccel;
                    resultam.X = tangent.X + normal.X;
                    resultam.Y = tangent.Y + normal.Y;
                }

                resultam.X += description.Gravity.X;
                resultam.Y += description.Gravity.Y;

                // The magnetic pull is not normalized. It grows linearly with distance from
                // MagneticPoint and is zero at the point itself.
                float directionToMagneticX = description.MagneticPoint.X - particle->Position.X;
                float directionToMagneticY = description.MagneticPoint.Y - particle->Position.Y;

                if(directionToMagneticX != 0.0f || directionToMagneticY != 0.0f)
                {
                    resultam.X += directionToMagneticX * description.MagneticForce;
                    resultam.Y += directionToMagneticY * description.MagneticForce;
                }

                // Velocity is updated before position, so this step's acceleration already affects
                // this step's movement.
                particle->Direction.X += resultam.X * timeInSeconds;
                particle->Direction.Y += resultam.Y * timeInSeconds;

                // Damping raises Viscosity to the step length in whole milliseconds, truncated.
                // Example: Viscosity 0.99 and a 16.7 ms step give 0.99^16, about 0.85, applied to
                // both velocity components.
                float d = MathHelper.Power(description.Viscosity, (int)(timeInSeconds * 1000));

                particle->Direction.X *= d;
                particle->Direction.Y *= d;
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                // A collision mirrors the position back across the crossed edge (LeftEdge 0 and X
                // -3 become X 3). It then scales the whole velocity by that edge's bounce factor
                // and reverses the component that crossed.
                if(particle->Position.X < description.LeftEdge)
                {
                    particle->Position.X = description.LeftEdge * 2.0f - particle->Position.X;
                    Vector2D.Multiply(ref particle->Direction, description.LeftEdgeBounce, out particle->Direction);
                    particle->Direction.X = -particle->Direction.X;
                }

                if(particle->Position.X > description.RightEdge)
                {
                    particle->Position.X = description.RightEdge * 2.0f - particle->Position.X;
                    Vector2D.Multiply(ref particle->Direction, description.RightEdgeBounce, out particle->Direction);
                    particle->Direction.X = -particle->Direction.X;
                }

                // BottomEdge bounds Y from above and TopEdge bounds it from below, so Y increases
                // toward the bottom edge.
                if(particle->Position.Y > description.BottomEdge)
                {
                    particle->Position.Y = description.BottomEdge * 2.0f - particle->Position.Y;
                    Vector2D.Multiply(ref particle->Direction, description.BottomEdgeBounce, out particle->Direction);
                    particle->Direction.Y = -particle->Direction.Y;
                }

                if(particle->Position.Y < description.TopEdge)
                {
                    particle->Position.Y = description.TopEdge * 2.0f - particle->Position.Y;
                    Vector2D.Multiply(ref particle->Direction, description.TopEdgeBounce, out particle->Direction);
                    particle->Direction.Y = -particle->Direction.Y;
                }

                // Color, size and frame change linearly at per-second rates set in InitParticle.
                // Color and size reach their end values when the lifetime runs out.
                particle->ColorR += particle->DeltaColorR * timeInSeconds;
                particle->ColorG += particle->DeltaColorG * timeInSeconds;
                particle->ColorB += particle->DeltaColorB * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                particle->SizeY += particle->DeltaSizeY * timeInSeconds;
                particle->Frame += timeInSeconds * particle->FrameSpeed;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fills a fresh particle from the emitter's base values plus random variance, for the
        /// emitter context at position. Each call draws 21 values from random in a fixed order, so
        /// reordering the draws changes what a seeded Random produces.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle7585864 * particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;
            Emitter emitter = layer.Emitter;
            float randomMask = (float)(random.NextDouble() );
            // randomMask in [0, 1) is mapped to [-1, 1), giving an offset within plus or minus
            // PositionVariance around EmitterPosition. The same draw later picks the color mask
            // column.
            float variance =  emitter.PositionVariance.X * (randomMask * 2.0f - 1.0f);
            float x = variance + emitter.EmitterPosition.X - origin.X;
            float randomMask2 = (float)(random.NextDouble() );
            float variance2 =  emitter.PositionVariance.Y * (randomMask2 * 2.0f - 1.0f);
            float y = variance2 + emitter.EmitterPosition.Y - origin.Y;
            // The offset relative to origin is multiplied by the 2x2 transform with rows (A, B)
            // and (C, D), with no translation. The emit point itself is kept separately in
            // EmitPosition.
            particle->Position.X = transform.A * x + transform.B * y;
            particle->Position.Y = transform.C * x + transform.D * y;
            float randomMask3 = 1.0f - ((float)(random.NextDouble() ) * 2.0f);
            // Angle and AngleVariance are in degrees. The unit direction is transformed by the
            // same matrix and then scaled by the randomized speed, so a scaling transform also
            // scales speed.
            float newAngle = MathHelper.ToRadians(emitter.Angle + emitter.AngleVariance * randomMask3);
            float localX = MathHelper.Cos(newAngle);
            float localY = MathHelper.Sin(newAngle);
            particle->Direction.X = transform.A * localX + transform.B * localY;
            particle->Direction.Y = transform.C * localX + transform.D * localY;
            float randomMask4 = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            float speed = emitter.Speed + emitter.SpeedVariance * randomMask4;
            particle->Direction.X *= speed;
            particle->Direction.Y *= speed;
            float randomMask5 = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->RadialAccel = emitter.RadialAccel + emitter.RadialAccelVariance * randomMask5;
            float randomMask6 = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->TangentialAccel = emitter.TangentialAccel + emitter.TangentialAccelVariance * randomMask6; 
            // Lifetime variance only lengthens: it adds LifeTimeVariance times [0, 1), unlike the
            // symmetric variances used elsewhere.
            particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
            // The reciprocal lifetime turns each end-minus-start difference into a per-second
            // rate. Example: size 10 to 30 over 2 s gives DeltaSizeX of 10 per second.
            float time = 1.0f / particle->LifeTime;
            
            ColorF startColor = emitter.StartColor;
            ColorF endColor = emitter.EndColor;
            
            // The mask pixel comes from the same two draws as the position offset, so the tint
            // follows where the particle spawns within the variance area. Example: width 64 and
            // randomMask 0.5 give column (int)(0.5 * 63) = 31. ColorMask is read as 32-bit pixels
            // in rows of ColorMaskWidth.
            int maskX = (int)(randomMask * (layer.ColorMaskWidth - 1));
            int maskY = (int)(randomMask2 * (layer.ColorMaskHeight - 1));
            uint * maskPointer = (uint *)(IntPtr)layer.ColorMask;
            maskPointer += maskX + maskY * layer.ColorMaskWidth;
            ColorF mask = new ColorF(new Color(*maskPointer));
            
            // The mask tints both endpoint colors per channel before variance is added, so the
            // variance itself is not scaled by the mask.
            startColor.R *= mask.R;
            startColor.G *= mask.G;
            startColor.B *= mask.B;
            startColor.A *= mask.A;
            endColor.R *= mask.R;
            endColor.G *= mask.G;
            endColor.B *= mask.B;
            endColor.A *= mask.A;
            
            float randomMaskColor = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            // Every start and end channel draws its own variance, so channels vary independently
            // of one another.
            particle->ColorR = startColor.R + emitter.StartColorVariance.R * randomMaskColor;
            randomMaskColor = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->DeltaColorR = (((endColor.R + emitter.EndColorVariance.R * randomMaskColor) - particle->ColorR)) * time;
            randomMaskColor = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->ColorG = startColor.G + emitter.StartColorVariance.G * randomMaskColor;
            randomMaskColor = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->DeltaColorG = (((endColor.G + emitter.EndColorVariance.G * randomMaskColor) - particle->ColorG)) * time;
            randomMaskColor = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->ColorB = startColor.B + emitter.StartColorVariance.B * randomMaskColor;
            randomMaskColor = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->DeltaColorB = (((endColor.B + emitter.EndColorVariance.B * randomMaskColor) - particle->ColorB)) * time;
            randomMaskColor = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->ColorA = startColor.A + emitter.StartColorVariance.A * randomMaskColor;
            randomMaskColor = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->DeltaColorA = (((endColor.A + emitter.EndColorVariance.A * randomMaskColor) - particle->ColorA)) * time;
            
            float randomMaskSize = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * randomMaskSize;
            randomMaskSize = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->DeltaSizeX = (((emitter.EndSize.X + emitter.EndSizeVariance.X * randomMaskSize) - particle->SizeX)) * time;

            randomMaskSize = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->SizeY = emitter.StartSize.Y + emitter.StartSizeVariance.Y * randomMaskSize;
            randomMaskSize = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->DeltaSizeY = (((emitter.EndSize.Y + emitter.EndSizeVariance.Y * randomMaskSize) - particle->SizeY)) * time;
            
            float randomMaskFrame = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->Frame = emitter.StartFrame + emitter.StartFrameVariance * randomMaskFrame;
            float randomMaskFrameSpeed = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->FrameSpeed = emitter.FrameSpeed + emitter.FrameSpeedVariance * randomMaskFrameSpeed;
        }
    }
}
