/*
 * Runs the per-frame simulation of a particle layer whose records are Particle7848008. Besides
 * color, size and animation frame, these records carry a rotation that moves toward an end angle.
 * Update pins ParticlesData, steps all live particles and compacts away those that expire, each
 * expiry adding an emitter to DeathLayer at its absolute position. It then fills free slots, first
 * from each emitter context's queued burst count and then at a steady interval from accumulated
 * time. InitParticle sets up each slot and StepParticle advances it.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater16252926 : LayerUpdater
    {
        /// <summary>
        /// Marshalled size of one Particle7848008. This is the stride at which Update reads
        /// ParticlesData, so the buffer must hold records of this struct.
        /// </summary>
        public override int ParticleSize
        {
            get
            {
                return Marshal.SizeOf(typeof(Particle7848008));
            }
        }

        /// <summary>
        /// Existing particles are stepped before any are emitted, so new particles are not stepped
        /// by the first loop and freed slots are reused in the same call.
        /// </summary>
        public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // dt is frameTime times 1/1000, the seconds unit used by StepParticle and the emission
            // timers.
            float dt = frameTime * 0.001f;

            // Pinning lets the byte array be read as structs; the particle pointers are valid only
            // within this block.
            fixed (byte* pdata = layer.ParticlesData)
            {
                Particle7848008* particles = (Particle7848008*)pdata;
                Layer deathLayer = layer.DeathLayer;

                for (int i = 0; i < layer.ParticlesCount; i++)
                {
                    // A dead particle is replaced by the last live one and i is stepped back, so
                    // the moved particle, not yet stepped this frame, is handled next. The death
                    // emitter reads particles[i] before the copy overwrites it.
                    if (!StepParticle(layer.Emitter, &particles[i], dt))
                    {
                        // Position is an offset from EmitPosition, so their sum is the absolute
                        // spot where the particle expired.
                        deathLayer.AddEmitter(particles[i].EmitPosition + particles[i].Position);

                        layer.ParticlesCount--;
                        particles[i] = particles[layer.ParticlesCount];
                        i--;
                    }

                }

                // Emit new particles.
                Emitter emitter = layer.Emitter;
                EmitterContext[] emitterContexts = layer.EmitterContexts;
                // The cap is min(ParticleLimit, Capacity). A negative ParticleLimit becomes a
                // large value under the uint cast and is then capped at Capacity.
                uint particleLimit = (uint)emitter.ParticleLimit;
                if (particleLimit > layer.Capacity)
                {
                    particleLimit = layer.Capacity;
                }
                // Queued bursts go first. Each unit of EmitParticleCount becomes one particle at
                // its initial state, and whatever the limit blocks stays queued for later frames.
                for (int e = 0; e < layer.EmittersCount; e++)
                {
                    while (emitterContexts[e].EmitParticleCount > 0 &&
                        layer.ParticlesCount < particleLimit)
                    {
                        // ParticlesCount indexes the first free slot; the count is raised only
                        // after the slot is filled.
                        InitParticle(random, layer, ref emitterContexts[e].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);

                        layer.ParticlesCount++;

                        emitterContexts[e].EmitParticleCount--;
                    }
                }

                // Accumulated time is compared against EmissionRate, so it is the interval between
                // particles rather than a count per second. A value of zero or below disables
                // timed emission.
                float emissionRate = emitter.EmissionRate;
                if (emissionRate > 0.0f)
                {
                    for (int e = 0; e < layer.EmittersCount; e++)
                    {
                        // Every context keeps its own ElapsedTime. Duration -1 never stops
                        // emission; otherwise emission ends once ElapsedTime passes Duration, and
                        // EmitCount is no longer updated.
                        float elapsedInSecs = emitterContexts[e].ElapsedTime += dt;
                        if (emitter.Duration == -1f || elapsedInSecs <= emitter.Duration)
                        {
                            // Example: leftover 0.005, dt 0.033 and interval 0.01 give ecount
                            // 0.038. Three particles come out with remaining times 0.028, 0.018
                            // and 0.008, and 0.008 carries to the next frame.
                            float ecount = emitterContexts[e].EmitCount + dt;
                            while (ecount >= emissionRate &&
                                layer.ParticlesCount < particleLimit)
                            {
                                ecount -= emissionRate;

                                InitParticle(random, layer, ref emitterContexts[e].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);

                                // Each particle is advanced by the time left after it was due,
                                // which spreads a frame's particles along their paths. A particle
                                // whose life ends within that step is not counted, and its slot is
                                // written over by the next one.
                                if (StepParticle(emitter, &particles[layer.ParticlesCount], ecount))
                                {
                                    layer.ParticlesCount++;
                                }
                            }
                            // Only possible when the particle limit cut the loop short. The
                            // leftover is reduced below one interval so a full layer does not
                            // build up a burst, e.g. 0.05 with interval 0.02 becomes 0.01.
                            if (ecount >= emissionRate)
                            {
                                ecount %= emissionRate;
                            }
                            emitterContexts[e].EmitCount = ecount;
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Returns false as soon as LifeTime falls below zero, leaving the rest of the particle
        /// untouched; otherwise it moves and ages the particle by timeInSeconds and returns true.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle7848008* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0f)
            {
                Vector2D accel = Vector2D.Zero;
                // Radial and tangential acceleration need a direction from the emit point, which
                // is the origin of Position, so they are skipped when the offset is exactly zero.
                // tangential is radial rotated a right angle as (y, -x).
                if (particle->Position.X != 0f || particle->Position.Y != 0f)
                {
                    Vector2D radial;
                    Vector2D.Normalize(ref particle->Position, out radial);
                    Vector2D tangential = new Vector2D(radial.Y, -radial.X);
                    radial.X *= particle->RadialAccel;
                    radial.Y *= particle->RadialAccel;
                    tangential.X *= particle->TangentialAccel;
                    tangential.Y *= particle->TangentialAccel;

                    accel.X = radial.X + tangential.X;
                    accel.Y = radial.Y + tangential.Y;
                }

                accel.X += description.Gravity.X;
                accel.Y += description.Gravity.Y;

                // 磁力的情况
                float radiusToMagneticPointX = description.MagneticPoint.X - particle->Position.X;
                float radiusToMagneticPointY = description.MagneticPoint.Y - particle->Position.Y;
                if (radiusToMagneticPointX != 0f || radiusToMagneticPointY != 0f)
                {
                    // The pull toward MagneticPoint is proportional to the distance, times
                    // MagneticForce, and is measured in the same offset space as Position.
                    accel.X += radiusToMagneticPointX * description.MagneticForce;
                    accel.Y += radiusToMagneticPointY * description.MagneticForce;
                }

                // The new velocity is used for this step's position change.
                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;

                // 粘度
                float viscosity = MathHelper.Power(description.Viscosity, (int)(timeInSeconds * 1000f));
                // Damping is Viscosity raised to the step's whole milliseconds. Example: 0.99 over
                // 10 ms gives 0.99^10, about 0.904, and steps under 1 ms are not damped by the
                // exponent.
                particle->Direction.X *= viscosity;
                particle->Direction.Y *= viscosity;

                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                // 边界反弹
                if (particle->Position.X < description.LeftEdge)
                {
                    // The position is reflected across the crossed edge: RightEdge 200 and X 215
                    // give 185. The velocity is scaled by that edge's bounce factor and reversed
                    // on the axis it crossed. Y larger than BottomEdge counts as past the bottom.
                    particle->Position.X = description.LeftEdge * 2.0f - particle->Position.X;
                    Vector2D.Multiply(ref particle->Direction, description.LeftEdgeBounce, out particle->Direction);
                    particle->Direction.X = -particle->Direction.X; // 即X和Y方向各缩小指定的百分比
                }

                if (particle->Position.X > description.RightEdge)
                {
                    particle->Position.X = description.RightEdge * 2.0f - particle->Position.X;
                    Vector2D.Multiply(ref particle->Direction, description.RightEdgeBounce, out particle->Direction);
                    particle->Direction.X = -particle->Direction.X;
                }

                if (particle->Position.Y > description.BottomEdge)
                {
                    particle->Position.Y = description.BottomEdge * 2.0f - particle->Position.Y;
                    Vector2D.Multiply(ref particle->Direction, description.BottomEdgeBounce, out particle->Direction);
                    particle->Direction.Y = -particle->Direction.Y;
                }

                if (particle->Position.Y < description.TopEdge)
                {
                    particle->Position.Y = description.TopEdge * 2.0f - particle->Position.Y;
                    Vector2D.Multiply(ref particle->Direction, description.TopEdgeBounce, out particle->Direction);
                    particle->Direction.Y = -particle->Direction.Y;
                }

                // Color, rotation, size and frame move at the per-second rates that InitParticle
                // computed to land on their end values at the end of LifeTime.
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
            return false;
        }
        /// <summary>
        /// Sets up one free slot from emitter base values plus random spread. The order of draws
        /// from random is fixed, so changing it alters every value that follows for a seeded
        /// Random.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle7848008* particle)
        {
            // All position fields of the particle are offsets from EmitPosition, the context it
            // was emitted from.
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            Emitter emitter = layer.Emitter;

            // 位置
            float randomX = (float)random.NextDouble();
            // The offset from EmitterPosition minus origin is uniform within ±PositionVariance on
            // each axis and then rotated or scaled by the 2x2 part of transform. randomX and
            // randomY are reused to sample the color mask.
            float v = emitter.PositionVariance.X * (randomX * 2f - 1f);
            float x = v + emitter.EmitterPosition.X - origin.X;
            float randomY = (float)random.NextDouble();
            float v2 = emitter.PositionVariance.Y * (randomY * 2f - 1f);
            float y = v2 + emitter.EmitterPosition.Y - origin.Y;
            particle->Position.X = transform.A * x + transform.B * y;
            particle->Position.Y = transform.C * x + transform.D * y;

            // 方向
            float nextGaussian = (float)random.NextDouble();
            // The angle is taken in degrees; the unit vector it gives goes through the same
            // transform as the position.
            float v3 = 1f - nextGaussian * 2f; // -1~1之间的随机浮点
            float angle = emitter.Angle + emitter.AngleVariance * v3;
            float angleRadians = MathHelper.ToRadians(angle);
            float cosAngle = MathHelper.Cos(angleRadians);
            float sinAngle = MathHelper.Sin(angleRadians);
            particle->Direction.X = transform.A * cosAngle + transform.B * sinAngle;
            particle->Direction.Y = transform.C * cosAngle + transform.D * sinAngle;

            // 发射速度
            nextGaussian = (float)random.NextDouble();
            // The varied speed multiplies the unit direction, making Direction the particle's
            // velocity.
            float v5 = 1f - nextGaussian * 2f;
            float speed = emitter.Speed + emitter.SpeedVariance * v5;
            particle->Direction.X *= speed;
            particle->Direction.Y *= speed;

            // 其他
            nextGaussian = (float)random.NextDouble();
            float v6 = 1f - nextGaussian * 2f;
            particle->RadialAccel = emitter.RadialAccel + emitter.RadialAccelVariance * v6;
            nextGaussian = (float)random.NextDouble();
            float v7 = 1f - nextGaussian * 2f;
            particle->TangentialAccel = emitter.TangentialAccel + emitter.TangentialAccelVariance * v7;

            // 生命值
            particle->LifeTime = emitter.LifeTime + emitter.LifeTimeVariance * (float)random.NextDouble();
            // LifeTime can only be extended by its variance, by a factor in [0, 1). invLifeTime
            // turns each start-to-end change into a per-second rate.
            float invLifeTime = 1.0f / particle->LifeTime;

            // 计算颜色
            ColorF startColor = emitter.StartColor;
            ColorF endColor = emitter.EndColor;
            // The mask pixel comes from the same random values as the spawn offset, so the mask
            // covers the spawn area. Example: randomY 0.25 on a 33-high mask gives row
            // (int)(0.25*32) = 8. The texel at x + y * width tints both end colors before the
            // variance is added.
            int colorMaskX = (int)(randomX * (layer.ColorMaskWidth - 1));
            int colorMaskY = (int)(randomY * (layer.ColorMaskHeight - 1));
            uint* colorMaskData = (uint*)((IntPtr)layer.ColorMask).ToPointer();
            colorMaskData += colorMaskX + colorMaskY * layer.ColorMaskWidth;
            ColorF colorMask = new ColorF(new Color(*colorMaskData));
            startColor.R *= colorMask.R;
            startColor.G *= colorMask.G;
            startColor.B *= colorMask.B;
            startColor.A *= colorMask.A;
            endColor.R *= colorMask.R;
            endColor.G *= colorMask.G;
            endColor.B *= colorMask.B;
            endColor.A *= colorMask.A;

            // 颜色、大小、角度
            nextGaussian = (float)random.NextDouble();
            float v8 = 1f - nextGaussian * 2f;
            particle->ColorR = startColor.R + emitter.StartColorVariance.R * v8;
            nextGaussian = (float)random.NextDouble();
            float v9 = 1f - nextGaussian * 2f;
            particle->DeltaColorR = (endColor.R + emitter.EndColorVariance.R * v9 - particle->ColorR) * invLifeTime;
            nextGaussian = (float)random.NextDouble();
            float v10 = 1f - nextGaussian * 2f;
            particle->ColorG = startColor.G + emitter.StartColorVariance.G * v10;
            nextGaussian = (float)random.NextDouble();
            float v11 = 1f - nextGaussian * 2f;
            particle->DeltaColorG = (endColor.G + emitter.EndColorVariance.G * v11 - particle->ColorG) * invLifeTime;
            nextGaussian = (float)random.NextDouble();
            float v12 = 1f - nextGaussian * 2f;
            particle->ColorB = startColor.B + emitter.StartColorVariance.B * v12;
            nextGaussian = (float)random.NextDouble();
            float v13 = 1f - nextGaussian * 2f;
            particle->DeltaColorB = (endColor.B + emitter.EndColorVariance.B * v13 - particle->ColorB) * invLifeTime;
            nextGaussian = (float)random.NextDouble();
            float v14 = 1f - nextGaussian * 2f;
            particle->ColorA = startColor.A + emitter.StartColorVariance.A * v14;
            nextGaussian = (float)random.NextDouble();
            float v15 = 1f - nextGaussian * 2f;
            particle->DeltaColorA = (endColor.A + emitter.EndColorVariance.A * v15 - particle->ColorA) * invLifeTime;
            nextGaussian = (float)random.NextDouble();
            float v16 = 1f - nextGaussian * 2f;
            particle->SizeX = emitter.StartSize.X + emitter.StartSizeVariance.X * v16;
            nextGaussian = (float)random.NextDouble();
            float v17 = 1f - nextGaussian * 2f;
            particle->DeltaSizeX = (emitter.EndSize.X + emitter.EndSizeVariance.X * v17 - particle->SizeX) * invLifeTime;
            nextGaussian = (float)random.NextDouble();
            float v18 = 1f - nextGaussian * 2f;
            particle->SizeY = emitter.StartSize.Y + emitter.StartSizeVariance.Y * v18;
            nextGaussian = (float)random.NextDouble();
            float v19 = 1f - nextGaussian * 2f;
            particle->DeltaSizeY = (emitter.EndSize.Y + emitter.EndSizeVariance.Y * v19 - particle->SizeY) * invLifeTime;
            nextGaussian = (float)random.NextDouble();
            float v23 = 1f - nextGaussian * 2f;
            // Rotate moves linearly from its start toward its end value. Example: start 0, end 90
            // and LifeTime 3 give DeltaRotate 30 per second.
            particle->Rotate = emitter.StartRotate + emitter.StartRotateVariance * v23;
            nextGaussian = (float)random.NextDouble();
            float v24 = 1f - nextGaussian * 2f;
            particle->DeltaRotate = (emitter.EndRotate + emitter.EndRotateVariance * v24 - particle->Rotate) * invLifeTime;

            nextGaussian = (float)random.NextDouble();
            float v20 = 1f - nextGaussian * 2f;
            // Frame begins at StartFrame ± StartFrameVariance, and StepParticle then advances it
            // at FrameSpeed per second.
            particle->Frame = emitter.StartFrame + emitter.StartFrameVariance * v20;
            nextGaussian = (float)random.NextDouble();
            float v21 = 1f - nextGaussian * 2f;
            particle->FrameSpeed = emitter.FrameSpeed + emitter.FrameSpeedVariance * v21;
        }
    }
}
