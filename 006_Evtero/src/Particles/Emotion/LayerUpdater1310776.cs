/*
 * Drives a layer of Particle1310728 records stored in the layer's ParticlesData bytes. The
 * particles fly in straight lines while spinning and resizing at constant rates. Update steps
 * every live particle, swapping the last one into any slot that dies. It then spends each emitter
 * context's banked time on new particles until the cap is met, stepping each one once at creation.
 * InitParticle draws position, velocity, lifetime, size and rotation from the Emitter settings
 * with random variance. The state kept across calls is ParticlesCount plus each context's
 * ElapsedTime and EmitCount.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater1310776 : LayerUpdater
    {
        /// <summary>
        /// Marshaled size of the Particle1310728 record that this updater overlays on
        /// ParticlesData.
        /// </summary>
        public override int ParticleSize
        {
            get { return Marshal.SizeOf(typeof(Particle1310728)); }
        }
        
        /// <summary>
        /// frameTime is taken in milliseconds. Live particles are advanced before emission, so each
        /// particle is stepped once per call.
        /// </summary>
        public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Convert to s.
            float timeInSeconds = frameTime * 0.001f;
            
            // ParticlesData is pinned for the duration of the pointer work and released when the
            // block ends.
            fixed (byte* particlesData = layer.ParticlesData)
            {
                // Typed pointer view: index p is record p in the buffer.
                Particle1310728* particlesIndex = (Particle1310728*) particlesData;
                
                // Update all active particles.
                for ( int p = 0; p < layer.ParticlesCount; ++p )
                {
                    // Dead particles are overwritten by the last live one, so the order of
                    // particles changes over time.
                    if ( !StepParticle( layer.Emitter, &particlesIndex[ p ], timeInSeconds ) ) {
                        layer.ParticlesCount--;
                        
                        particlesIndex[ p ] = particlesIndex[ layer.ParticlesCount ];
                        
                        // Slot p is run again so the moved particle still gets its step this
                        // frame.
                        --p;
                   }
                }

                // Generate new particles.
                Emitter description = layer.Emitter;
                
                EmitterContext[] emitterContexts = layer.EmitterContexts;
                
                // The limit on live particles is ParticleLimit, clamped to the buffer's Capacity.
                uint maxParticles = ( uint) description.ParticleLimit;
                
                // Clamp the max particles to our capacity, we don't want to write particles out of memory.
                if ( maxParticles  > layer.Capacity ) {
                    maxParticles = layer.Capacity;
                }

                // Seconds of budget needed per spawn; 0 or less turns emission off without
                // touching the contexts.
                float emissionRate = description.EmissionRate;
                if (emissionRate > 0)
                {
                    for ( int e = 0; e < layer.EmittersCount; ++e )
                    {
                        // The accumulated time is written back through the ref. A Duration of -1
                        // means no end; otherwise emission stops once the total passes Duration.
                        ref float elapsedTime = ref emitterContexts[ e ].ElapsedTime;
                        float currentElapsedTime = elapsedTime += timeInSeconds;
                    
                        // Stop emiting after duration expired.
                        if ( description.Duration == -1.0f ||
                                 currentElapsedTime <= description.Duration
                           ) {
                            // Check if we can emit new particles.
                            float emitCount = emitterContexts[ e ].EmitCount + timeInSeconds;
                        
                            // Example: rate 0.5, stored 0.3 and a 400 ms frame give 0.7, so one
                            // particle is spawned and 0.2 is kept.
                            while ( emitCount >= emissionRate &&
                                    layer.ParticlesCount < maxParticles 
                            ) {
                                // After this subtraction the budget equals the time since this
                                // particle's spawn moment, which is used for its first step.
                                emitCount -= emissionRate;
                            
                                // Init particle.
                                InitParticle( random,
                                              layer,
                                              ref emitterContexts[ e ].Position,
                                              ref origin,
                                              ref transform, 
                                              &particlesIndex[ layer.ParticlesCount ]
                                            );
                            
                                // If the particle is dead from the very first frame
                                // Don't increment the particle count, just repeat at this iteration
                                if ( StepParticle( description, 
                                                   &particlesIndex[ layer.ParticlesCount ],
                                                   emitCount
                                                 )
                                    )
                                {
                                    // Kept only if it survived that first step; otherwise the same
                                    // record is reused by the next spawn.
                                    layer.ParticlesCount++;
                                }
                            }
                            
                            // Reached only when the cap cut spawning short. Example: 1.7 with rate
                            // 0.5 becomes 0.2.
                            if ( emitCount >= emissionRate ) {
                                emitCount %= emissionRate;
                            }
                            
                            // Stores the remaining fraction of an interval in this context.
                            emitterContexts[ e ].EmitCount = emitCount;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns false when the particle's LifeTime has gone negative. Otherwise it moves it at
        /// constant velocity and updates rotation and size.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle1310728* particle, float timeInSeconds)
        {
            // Decrement life
            particle->LifeTime -= timeInSeconds;

            // A particle whose LifeTime reaches exactly 0 is still stepped.
            if ( particle->LifeTime >= 0.0f ) {
                Vector2D currentAccel = Vector2D.Zero;
                
                particle->Direction.X += currentAccel.X * timeInSeconds;
                particle->Direction.Y += currentAccel.Y * timeInSeconds;
                
                // Position advances by velocity times the step time.
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                
                // Rotation changes linearly at the rate chosen in InitParticle, in the same units
                // as StartRotate and EndRotate.
                particle->Rotate += particle->DeltaRotate * timeInSeconds;
                
                // Size changes linearly at its own rate.
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;

                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Fills position, velocity, lifetime, size and rotation, taking random draws in a fixed
        /// order so a seeded Random reproduces them.
        /// </summary>
        protected unsafe void InitParticle( Random random,
                                            Layer layer,
                                            ref Vector2D position,
                                            ref Vector2D origin,
                                            ref Matrix2D transform,
                                            Particle1310728* particle
                                          )
        {
            // Only reset the required fields
            particle->EmitPosition.X  = position.X;
            // Records the emitter context's position; the Position below is derived from the
            // Emitter settings and origin.
            particle->EmitPosition.Y  = position.Y;
            
            Emitter description = layer.Emitter;
            
            // Init the position of the particle.  This is based on an object
            // space vector, which is then transformed into worldspace using
            // our wotk matrix.
            float x = (description.PositionVariance.X *
                                            ((float) random.NextDouble() * 2.0f - 1.0f)) +
                      description.EmitterPosition.X - origin.X;

            // The vertical spread is drawn independently, in [-1, 1) times PositionVariance.Y.
            float y = (description.PositionVariance.Y *
                                            ((float) random.NextDouble() * 2.0f - 1.0f)) +
                      description.EmitterPosition.Y - origin.Y;
                
            // Only the A..D coefficients are applied; origin was subtracted above.
            particle->Position.X = transform.A * x + transform.B * y;
            particle->Position.Y = transform.C * x + transform.D * y;

            // Init the velocity of the particle.  Transform it into worldspace,
            // but don't include translation or scale.
            float newAngle = MathHelper.ToRadians( description.Angle +
                                                   description.AngleVariance *
                                                   ( 1.0f - (float) random.NextDouble() * 2.0f )
                                                 );
            // Angle and AngleVariance are in degrees and are converted to radians here; 270
            // degrees gives (0,-1).
            float directionX = MathHelper.Cos( newAngle );
            float directionY = MathHelper.Sin( newAngle );

            // The direction is mapped through the same coefficients as the position.
            particle->Direction.X  = transform.A * directionX + transform.B * directionY;
            particle->Direction.Y  = transform.C * directionX + transform.D * directionY;

            // Speed lies within SpeedVariance of Speed, and the direction is then multiplied by
            // it.
            float newSpeed = description.Speed +
                             description.SpeedVariance *
                             (1.0f - (float) random.NextDouble() * 2.0f
                             );
            
            particle->Direction.X *= newSpeed;
            particle->Direction.Y *= newSpeed;
            
            // Init the remaining fields.
            particle->LifeTime
                    = description.LifeTime + description.LifeTimeVariance *
                                             (float) random.NextDouble();
            
            // Lifetime variance only adds time; the reciprocal converts total changes into rates
            // per second.
            float lifeTimePercent = 1.0f / particle->LifeTime;

            // Start size is drawn within StartSizeVariance.X of StartSize.X.
            particle->SizeX  = description.StartSize.X + description.StartSizeVariance.X *
                                                         (1.0f - (float) random.NextDouble() * 2.0f );
            
            particle->DeltaSizeX
                    = ( description.EndSize.X + description.EndSizeVariance.X *
                                                (1.0f - (float) random.NextDouble() * 2.0f )
                        - particle->SizeX 
                      ) * lifeTimePercent;

            // Start rotation lies within StartRotateVariance of StartRotate.
            particle->Rotate = description.StartRotate + description.StartRotateVariance *
                                                         (1.0f - (float) random.NextDouble() * 2.0f );
            
            // Rate that turns the particle to a randomized end rotation over its lifetime.
            // Example: start 0, end 360 and a 4 s LifeTime give 90 per second.
            particle->DeltaRotate
                = ( description.EndRotate + description.EndRotateVariance *
                                            (1.0f - (float) random.NextDouble() * 2.0f )
                    - particle->Rotate
                  ) * lifeTimePercent;
        }
    }
}
