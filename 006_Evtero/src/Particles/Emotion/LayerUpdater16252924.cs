/*
 * Advances one particle layer by a frame in place and spawns new particles from its emitter
 * contexts. Update steps every live particle with StepParticle and compacts out the dead ones. It
 * then spends queued burst counts, then emits continuously at the emitter's rate from accumulated
 * time, calling InitParticle for each new slot. Particles are Particle7848008 structs packed into
 * the layer's byte buffer and reached through a pinned pointer. Besides motion, color, size and
 * animation frame, each particle carries a rotation that is interpolated over its lifetime.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater16252924 : LayerUpdater
    {
        /// <summary>
        /// Byte stride of one particle, matching how Update reinterprets ParticlesData as a packed
        /// array of Particle7848008.
        /// </summary>
        public override int ParticleSize
        {
            get
            {
                return Marshal.SizeOf(typeof(Particle7848008));
            }
        }

        /// <summary>
        /// frameTime arrives in milliseconds. The particle count and the emitter contexts are
        /// modified in place. Existing particles are stepped before any are spawned, so newborn
        /// particles skip the full frame step.
        /// </summary>
        public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            float timeInSeconds = frameTime * 0.001f;

            // The fixed block pins the byte array, so the particle pointer is valid only within
            // it.
            fixed(byte * bytes = layer.ParticlesData)
            {
                Particle7848008 * particles = (Particle7848008 *)bytes;

                for(int i = 0; i < layer.ParticlesCount; i++)
                {
                    // A dead particle is replaced by the last one and the count shrinks, so
                    // particle order is not preserved. Stepping i back makes the moved particle
                    // get its step in this pass.
                    if(!StepParticle(layer.Emitter, particles + i, timeInSeconds))
                    {
                        layer.ParticlesCount--;
                        particles[i] = particles[layer.ParticlesCount];
                        i--;
                    }
                }

                Emitter description = layer.Emitter;
                EmitterContext[] contexts = layer.EmitterContexts;
                // ParticleLimit is clamped to Capacity, so spawning, which requires ParticlesCount
                // below this limit, never writes past Capacity.
                uint limit = (uint)description.ParticleLimit;
                
                if(limit > layer.Capacity)
                {
                    limit = layer.Capacity;
                }

                // Burst counts are spent without regard to EmissionRate and without a catch-up
                // step. Whatever exceeds the limit stays in EmitParticleCount for later frames.
                for(int i = 0; i < layer.EmittersCount; i++)
                {
                    while(contexts[i].EmitParticleCount > 0 && layer.ParticlesCount < limit)
                    {
                        InitParticle(random, layer, ref contexts[i].Position, ref origin, ref transform, particles +  layer.ParticlesCount);
                        layer.ParticlesCount++;
                        contexts[i].EmitParticleCount--;
                    }
                }

                // EmissionRate is used as an interval in seconds per particle. A non-positive rate
                // disables continuous emission entirely, and ElapsedTime then does not advance
                // either.
                float rate = description.EmissionRate;

                if(rate > 0.0f)
                {
                    for(int i = 0; i < layer.EmittersCount; i++)
                    {
                        // Writing through the ref updates the context's ElapsedTime itself, which
                        // keeps counting even once Duration is exceeded.
                        ref float elapsed = ref contexts[i].ElapsedTime;
                        float elapsedTime = elapsed += timeInSeconds;

                        // Duration -1 marks an endless emitter. Any other value stops emission
                        // once elapsed time passes it.
                        if(description.Duration == -1.0f || elapsedTime <= description.Duration)
                        {
                            float emitCount = contexts[i].EmitCount + timeInSeconds;
                        
                            // Example: rate 0.05, carried EmitCount 0.01 and a 0.12 s frame give
                            // 0.13. Two particles are spawned, aged 0.08 and 0.03 s, and 0.03
                            // carries over. Each particle is aged by the time remaining after its
                            // own spawn moment.
                            while(emitCount >= rate && layer.ParticlesCount < limit)
                            {
                                emitCount -= rate;
                                InitParticle(random, layer, ref contexts[i].Position, ref origin, ref transform, particles +  layer.ParticlesCount);
                            
                                // A particle whose lifetime is used up by this catch-up step is
                                // not counted, so its slot is reused by the next spawn.
                                if(StepParticle(description, particles + layer.ParticlesCount, emitCount))
                                {
                                    layer.ParticlesCount++;
                                }
                            }
                        
                            // Only a full layer leaves emitCount at or above rate here. The
                            // remainder keeps at most one interval pending; for example, 0.13 with
                            // rate 0.05 becomes about 0.03.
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
        /// Moves one particle forward by timeInSeconds, or returns false without further change
        /// once its lifetime falls below zero. Position is an offset from the emit point, which is
        /// the center for radial and tangential acceleration.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle7848008 * particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            
            if(particle->LifeTime >= 0.0f)
            {
                Vector2D resultam = Vector2D.Zero;

                // The unit vector toward the particle carries RadialAccel, and its perpendicular
                // carries TangentialAccel. Both are skipped when the particle sits exactly at the
                // center, where no direction exists.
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

                // MagneticForce scales the raw offset to MagneticPoint, so the pull grows in
                // proportion to distance.
                float directionToMagneticX = description.MagneticPoint.X - particle->Position.X;
                float directionToMagneticY = description.MagneticPoint.Y - particle->Position.Y;

                if(directionToMagneticX != 0.0f || directionToMagneticY != 0.0f)
                {
                    resultam.X += directionToMagneticX * description.MagneticForce;
                    resultam.Y += directionToMagneticY * description.MagneticForce;
                }

                // Acceleration changes velocity first, and the new velocity then moves the
                // position in this same step.
                particle->Direction.X += resultam.X * timeInSeconds;
                particle->Direction.Y += resultam.Y * timeInSeconds;

                // The exponent is the step in whole milliseconds, truncated. Example: Viscosity
                // 0.98 over 20 ms gives 0.98^20, about 0.67.
                float d = MathHelper.Power(description.Viscosity, (int)(timeInSeconds * 1000));

                particle->Direction.X *= d;
                particle->Direction.Y *= d;
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                // A crossed edge reflects the position across it (RightEdge 100 and X 104 give X
                // 96). It then multiplies both velocity components by that edge's bounce factor
                // and flips the crossing component.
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

                // Y above BottomEdge or below TopEdge counts as outside, so Y grows toward the
                // bottom.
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

                // Color, rotation, size and frame advance at constant per-second rates fixed at
                // spawn.
                particle->ColorR += particle->DeltaColorR * timeInSeconds;
                particle->ColorG += particle->DeltaColorG * timeInSeconds;
                particle->ColorB += particle->DeltaColorB * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->Rotate += particle->DeltaRotate * timeInSeconds;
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
        /// Builds a new particle at the given emitter context position from the emitter's base
        /// values and variances. It draws 23 values from random in a fixed order, so inserting or
        /// moving a draw changes the results of a seeded Random.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle7848008 * particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;
            Emitter emitter = layer.Emitter;
            // The draw in [0, 1) becomes a factor in [-1, 1) for the position offset and also
            // chooses the color mask column.
            float randomMask = (float)(random.NextDouble() );
            float variance =  emitter.PositionVariance.X * (randomMask * 2.0f - 1.0f);
            float x = variance + emitter.EmitterPosition.X - origin.X;
            float randomMask2 = (float)(random.NextDouble() );
            float variance2 =  emitter.PositionVariance.Y * (randomMask2 * 2.0f - 1.0f);
            float y = variance2 + emitter.EmitterPosition.Y - origin.Y;
            // The offset from origin is mapped through the transform's 2x2 part only, with no
            // translation. The context position stays separate in EmitPosition.
            particle->Position.X = transform.A * x + transform.B * y;
            particle->Position.Y = transform.C * x + transform.D * y;
            float randomMask3 = 1.0f - ((float)(random.NextDouble() ) * 2.0f);
            // The angle is in degrees. The transformed unit direction times the randomized speed
            // becomes the initial velocity.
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
            // Lifetime variance is added with a factor in [0, 1), so it can only extend the base
            // lifetime.
            particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
            // Multiplying end-minus-start by this reciprocal gives per-second rates. Example:
            // alpha from 1 to 0 over 4 s gives -0.25 per second.
            float time = 1.0f / particle->LifeTime;
            
            ColorF startColor = emitter.StartColor;
            ColorF endColor = emitter.EndColor;
            
            // The mask coordinates reuse the position draws, linking tint to spawn location.
            // Example: height 32 and randomMask2 0.75 give row (int)(0.75 * 31) = 23. The pixel is
            // read as a 32-bit value at row times ColorMaskWidth plus column.
            int maskX = (int)(randomMask * (layer.ColorMaskWidth - 1));
            int maskY = (int)(randomMask2 * (layer.ColorMaskHeight - 1));
            uint * maskPointer = (uint *)(IntPtr)layer.ColorMask;
            maskPointer += maskX + maskY * layer.ColorMaskWidth;
            ColorF mask = new ColorF(new Color(*maskPointer));
            
            // The mask scales the start and end colors channel by channel, and the per-channel
            // variance is added afterwards.
            startColor.R *= mask.R;
            startColor.G *= mask.G;
            startColor.B *= mask.B;
            startColor.A *= mask.A;
            endColor.R *= mask.R;
            endColor.G *= mask.G;
            endColor.B *= mask.B;
            endColor.A *= mask.A;
            
            float randomMaskColor = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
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

            float randomMaskRotate = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            // Rotation interpolates from a randomized start toward a randomized end over the
            // lifetime, in the same way as color and size.
            particle->Rotate = emitter.StartRotate + emitter.StartRotateVariance * randomMaskRotate;
            randomMaskRotate = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->DeltaRotate = (((emitter.EndRotate + emitter.EndRotateVariance * randomMaskRotate) - particle->Rotate)) * time;
            
            float randomMaskFrame = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->Frame = emitter.StartFrame + emitter.StartFrameVariance * randomMaskFrame;
            float randomMaskFrameSpeed = 1.0f - (((float)(random.NextDouble() ) * 2.0f));
            particle->FrameSpeed = emitter.FrameSpeed + emitter.FrameSpeedVariance * randomMaskFrameSpeed;
        }
    }
}
