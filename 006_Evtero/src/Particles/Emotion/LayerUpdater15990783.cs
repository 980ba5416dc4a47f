/*
 * Advances one particle layer per frame for the Particle7585864 record. Update pins the layer's
 * raw byte buffer and reads it as an array of those structs. It first steps every live particle
 * through StepParticle and compacts out the ones that expire. It then spawns new particles, first
 * draining each emitter context's pending burst count and then emitting at a fixed interval from
 * accumulated time, with InitParticle filling each new slot. Each live particle also drives one
 * emitter in BirthLayer whose position follows it, and each expiring particle adds an emitter to
 * DeathLayer at the spot where it expired.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater15990783 : LayerUpdater
    {
        /// <summary>
        /// Marshalled byte size of one Particle7585864. Update walks ParticlesData at this stride,
        /// so it must match the struct that buffer holds.
        /// </summary>
        public override int ParticleSize
        {
            get
            {
                return Marshal.SizeOf(typeof(Particle7585864));
            }
        }

        /// <summary>
        /// Stepping runs before emission. Particles spawned in this call are therefore not stepped
        /// again by the first loop, and slots freed by expired particles are refilled in the same
        /// call.
        /// </summary>
        public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // frameTime is scaled by 1/1000 into dt, the timeInSeconds unit that StepParticle and
            // the emission timers work in.
            float dt = frameTime * 0.001f;

            // The buffer is pinned so the byte array can be read as a struct array; every particle
            // pointer below is valid only inside this block.
            fixed (byte* pdata = layer.ParticlesData)
            {
                Particle7585864* particles = (Particle7585864*)pdata;
                Layer birthLayer = layer.BirthLayer;
                Layer deathLayer = layer.DeathLayer;

                for (int i = 0; i < layer.ParticlesCount; i++)
                {
                    // An expired particle is removed by copying the last live particle into slot
                    // i. The death emitter is added first because its position is read from
                    // particles[i] before the overwrite. i is then decremented so the particle
                    // just moved into slot i, which has not been stepped yet, is stepped in this
                    // same pass.
                    if (!StepParticle(layer.Emitter, &particles[i], dt))
                    {
                        // Birth emitters are removed by the same slot index as the particle, which
                        // ties birth emitter i to particle i.
                        birthLayer.RemoveEmitter(i);
                        // EmitPosition plus Position is the particle's absolute place, since
                        // Position holds the offset from the point it was emitted at.
                        deathLayer.AddEmitter(particles[i].EmitPosition + particles[i].Position);

                        layer.ParticlesCount--;
                        particles[i] = particles[layer.ParticlesCount];
                        i--;
                    }
                    else
                    {
                        // A surviving particle carries its birth emitter along with it every
                        // frame.
                        birthLayer.EmitterContexts[i].Position = particles[i].EmitPosition + particles[i].Position;
                    }

                }

                // Emit new particles.
                Emitter emitter = layer.Emitter;
                EmitterContext[] emitterContexts = layer.EmitterContexts;
                // The limit is the smaller of the emitter's ParticleLimit and the layer's
                // Capacity. A negative ParticleLimit wraps to a large uint under this cast and so
                // ends up capped at Capacity.
                uint particleLimit = (uint)emitter.ParticleLimit;
                if (particleLimit > layer.Capacity)
                {
                    particleLimit = layer.Capacity;
                }
                // Bursts: each context's EmitParticleCount is spent one particle at a time. If the
                // limit stops the loop, the rest of the count stays queued for a later frame.
                // Burst particles keep their initial state, with no partial step.
                for (int e = 0; e < layer.EmittersCount; e++)
                {
                    while (emitterContexts[e].EmitParticleCount > 0 &&
                        layer.ParticlesCount < particleLimit)
                    {
                        // Slot ParticlesCount is the first free one. It is filled before the count
                        // is raised, so the particle only becomes live once it is set up.
                        InitParticle(random, layer, ref emitterContexts[e].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);

                        birthLayer.AddEmitter(particles[layer.ParticlesCount].EmitPosition + particles[layer.ParticlesCount].Position);

                        layer.ParticlesCount++;

                        emitterContexts[e].EmitParticleCount--;
                    }
                }

                // EmissionRate works as the time between particles, in the same unit as dt,
                // because accumulated time is compared against it. A value of zero or below turns
                // timed emission off and leaves only bursts.
                float emissionRate = emitter.EmissionRate;
                if (emissionRate > 0.0f)
                {
                    for (int e = 0; e < layer.EmittersCount; e++)
                    {
                        // ElapsedTime grows every frame for each context. A Duration of -1 means
                        // emit forever; otherwise timed emission stops once ElapsedTime passes
                        // Duration, and EmitCount is left as it was.
                        float elapsedInSecs = emitterContexts[e].ElapsedTime += dt;
                        if (emitter.Duration == -1f || elapsedInSecs <= emitter.Duration)
                        {
                            // Example: EmitCount 0.01, dt 0.05 and EmissionRate 0.02 give ecount
                            // 0.06. The loop then emits three particles, leaving ecount at 0.04,
                            // 0.02 and 0 after each subtraction, up to float rounding.
                            float ecount = emitterContexts[e].EmitCount + dt;
                            while (ecount >= emissionRate &&
                                layer.ParticlesCount < particleLimit)
                            {
                                ecount -= emissionRate;

                                InitParticle(random, layer, ref emitterContexts[e].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);

                                // Each new particle is advanced by the ecount left after its
                                // subtraction, so earlier ones in the frame get a longer head
                                // start and a steady stream does not clump at one spot. If that
                                // step already ends its life, the slot is not counted, no birth
                                // emitter is added, and the next particle reuses the slot.
                                if (StepParticle(emitter, &particles[layer.ParticlesCount], ecount))
                                {
                                    birthLayer.AddEmitter(particles[layer.ParticlesCount].EmitPosition + particles[layer.ParticlesCount].Position);
                                    layer.ParticlesCount++;
                                }
                            }
                            // Reached only when the particle limit stopped the loop. The backlog
                            // is cut to less than one interval, so time owed while the layer was
                            // full does not burst out later. Example: ecount 0.07 with rate 0.02
                            // becomes 0.01.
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
        /// Advances one particle by timeInSeconds. Once LifeTime drops below zero it returns false
        /// and leaves the other fields unchanged; a LifeTime of exactly zero still counts as alive.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle7585864* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0.0f)
            {
                Vector2D accel = Vector2D.Zero;
                // Radial and tangential acceleration act along the line from the emit point to the
                // particle, since Position is that offset. At exactly zero offset there is no
                // direction to normalize, so both are skipped. tangential is radial turned a right
                // angle as (y, -x), and a positive RadialAccel pushes away from the emit point.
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
                    // This pull toward MagneticPoint grows linearly with distance and is scaled by
                    // MagneticForce. It is measured from the particle's offset Position, not from
                    // its absolute place.
                    accel.X += radiusToMagneticPointX * description.MagneticForce;
                    accel.Y += radiusToMagneticPointY * description.MagneticForce;
                }

                // Velocity is updated before position, so this step's acceleration already affects
                // this step's movement.
                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;

                // 粘度
                float viscosity = MathHelper.Power(description.Viscosity, (int)(timeInSeconds * 1000f));
                // Viscosity acts as a damping factor per whole millisecond, raised to the power of
                // the step's truncated millisecond count. Example: Viscosity 0.999 and a 16.7 ms
                // step give 0.999^16, about 0.984; a step under 1 ms gives exponent 0.
                particle->Direction.X *= viscosity;
                particle->Direction.Y *= viscosity;

                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                // 边界反弹
                if (particle->Position.X < description.LeftEdge)
                {
                    // Crossing an edge mirrors the overshoot back inside: with LeftEdge -100 and X
                    // -110, the new X is -90. The velocity is then scaled by that edge's bounce
                    // factor, and its component across the edge is flipped. Larger Y counts as
                    // toward BottomEdge, and all edges are compared against the offset from the
                    // emit point.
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

                // Color, size and frame change at constant per-second rates, which InitParticle
                // set so they reach their end values as LifeTime runs out.
                particle->ColorR += particle->DeltaColorR * timeInSeconds;
                particle->ColorG += particle->DeltaColorG * timeInSeconds;
                particle->ColorB += particle->DeltaColorB * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;

                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                particle->SizeY += particle->DeltaSizeY * timeInSeconds;

                particle->Frame += timeInSeconds * particle->FrameSpeed;

                return true;
            }
            return false;
        }
        /// <summary>
        /// Fills a free particle slot from the emitter's base values plus random variance. Draws
        /// from random come in a fixed order, so with a seeded Random, moving or adding a draw
        /// changes every later value.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle7585864* particle)
        {
            // EmitPosition is the emitting context's position; Position and the edge checks are
            // offsets from it.
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            Emitter emitter = layer.Emitter;

            // 位置
            float randomX = (float)random.NextDouble();
            // The spawn offset is uniform within ±PositionVariance around EmitterPosition minus
            // origin. It then goes through the 2x2 part of transform, which carries no
            // translation. randomX and randomY are kept for the color mask lookup below.
            float v = emitter.PositionVariance.X * (randomX * 2f - 1f);
            float x = v + emitter.EmitterPosition.X - origin.X;
            float randomY = (float)random.NextDouble();
            float v2 = emitter.PositionVariance.Y * (randomY * 2f - 1f);
            float y = v2 + emitter.EmitterPosition.Y - origin.Y;
            particle->Position.X = transform.A * x + transform.B * y;
            particle->Position.Y = transform.C * x + transform.D * y;

            // 方向
            float nextGaussian = (float)random.NextDouble();
            // Angle is in degrees and spread by ±AngleVariance. The unit direction goes through
            // the same transform as the position.
            float v3 = 1f - nextGaussian * 2f; // -1~1之间的随机浮点
            float angle = emitter.Angle + emitter.AngleVariance * v3;
            float angleRadians = MathHelper.ToRadians(angle);
            float cosAngle = MathHelper.Cos(angleRadians);
            float sinAngle = MathHelper.Sin(angleRadians);
            particle->Direction.X = transform.A * cosAngle + transform.B * sinAngle;
            particle->Direction.Y = transform.C * cosAngle + transform.D * sinAngle;

            // 发射速度
            nextGaussian = (float)random.NextDouble();
            // The spread speed scales the unit direction, so from here on Direction holds the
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
            // Variance only lengthens LifeTime, by a factor in [0, 1). The deltas below are (end -
            // start) / LifeTime per second. Example: red going from 1 to 0 over 2 s gives
            // DeltaColorR -0.5.
            float invLifeTime = 1.0f / particle->LifeTime;

            // 计算颜色
            ColorF startColor = emitter.StartColor;
            ColorF endColor = emitter.EndColor;
            // The same random values that placed the particle pick the mask pixel, so the mask is
            // spread across the spawn area. Example: randomX 0.5 on a 64-wide mask gives column
            // (int)(0.5*63) = 31. The pixel is read at x + y * width and multiplies both start and
            // end color before the color variance is added.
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

            // 颜色、大小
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
            float v20 = 1f - nextGaussian * 2f;
            // Frame starts at StartFrame ± StartFrameVariance and then advances at FrameSpeed per
            // second in StepParticle.
            particle->Frame = emitter.StartFrame + emitter.StartFrameVariance * v20;
            nextGaussian = (float)random.NextDouble();
            float v21 = 1f - nextGaussian * 2f;
            particle->FrameSpeed = emitter.FrameSpeed + emitter.FrameSpeedVariance * v21;
        }
    }
}
