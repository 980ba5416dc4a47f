/*
 * Animates a layer of Particle1441800 records held in the layer's ParticlesData bytes. The
 * particles move at constant velocity while alpha, rotation and size change linearly. Update steps
 * the live particles, removing dead ones by swapping in the last record. It then lets each emitter
 * context spend its banked time on new particles up to the shared cap, stepping each one once as
 * it is created. InitParticle draws every start value and per-second rate from the Emitter
 * settings with random variance. ParticlesCount and each EmitterContext's ElapsedTime and
 * EmitCount persist between calls.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater1441848 : LayerUpdater
    {
        /// <summary>
        /// Marshaled size of Particle1441800, matching the stride used for pointer indexing in
        /// Update.
        /// </summary>
        public override int ParticleSize
        {
            get { return Marshal.SizeOf(typeof(Particle1441800)); }
        }
        
        /// <summary>
        /// The millisecond frameTime becomes seconds. Stepping comes before emission, so each
        /// particle is advanced exactly once per call.
        /// </summary>
        public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Convert to s.
            float timeInSeconds = frameTime * 0.001f;
            
            // Pointer access is valid only while this block keeps ParticlesData pinned.
            fixed (byte* particlesData = layer.ParticlesData)
            {
                // record p is reached as particlesIndex[p], without bounds checks.
                Particle1441800* particlesIndex = (Particle1441800*) particlesData;
                
                // Update all active particles.
                for ( int p = 0; p < layer.ParticlesCount; ++p )
                {
                    // Swap-and-pop removal keeps the live records packed in slots 0 to
                    // ParticlesCount - 1.
                    if ( !StepParticle( layer.Emitter, &particlesIndex[ p ], timeInSeconds ) ) {
                        layer.ParticlesCount--;
                        
                        particlesIndex[ p ] = particlesIndex[ layer.ParticlesCount ];
                        
                        // Re-examines slot p, which now holds the particle moved from the end.
                        --p;
                   }
                }

                // Generate new particles.
                Emitter description = layer.Emitter;
                
                EmitterContext[] emitterContexts = layer.EmitterContexts;
                
                // One cap shared by all emitter contexts: ParticleLimit, clamped to Capacity.
                uint maxParticles = ( uint) description.ParticleLimit;
                
                // Clamp the max particles to our capacity, we don't want to write particles out of memory.
                if ( maxParticles  > layer.Capacity ) {
                    maxParticles = layer.Capacity;
                }

                // Seconds of budget per spawned particle; 0 or less means no spawning and no
                // change to the contexts.
                float emissionRate = description.EmissionRate;
                if (emissionRate > 0)
                {
                    for ( int e = 0; e < layer.EmittersCount; ++e )
                    {
                        // ElapsedTime accumulates in place through the ref. Emission ends once it
                        // exceeds Duration, unless Duration is -1.
                        ref float elapsedTime = ref emitterContexts[ e ].ElapsedTime;
                        float currentElapsedTime = elapsedTime += timeInSeconds;
                    
                        // Stop emiting after duration expired.
                        if ( description.Duration == -1.0f ||
                                 currentElapsedTime <= description.Duration
                           ) {
                            // Check if we can emit new particles.
                            float emitCount = emitterContexts[ e ].EmitCount + timeInSeconds;
                        
                            // Example: rate 0.25, stored 0.1 and a 500 ms frame give 0.6, so two
                            // particles are spawned and 0.1 carries over.
                            while ( emitCount >= emissionRate &&
                                    layer.ParticlesCount < maxParticles 
                            ) {
                                // The budget left after subtracting is this particle's age within
                                // the frame, and its spawn-time step uses it.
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
                                    // A particle that died in that first step is not counted, and
                                    // its slot is reused.
                                    layer.ParticlesCount++;
                                }
                            }
                            
                            // Only reached when the cap ended spawning. Example: 0.8 with rate
                            // 0.25 becomes 0.05.
                            if ( emitCount >= emissionRate ) {
                                emitCount %= emissionRate;
                            }
                            
                            // Saves the leftover fraction for this emitter context.
                            emitterContexts[ e ].EmitCount = emitCount;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns false once LifeTime has dropped below zero. Otherwise it moves the particle and
        /// updates alpha, rotation and size.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle1441800* particle, float timeInSeconds)
        {
            // Decrement life
            particle->LifeTime -= timeInSeconds;

            // A LifeTime of exactly 0 still counts as alive.
            if ( particle->LifeTime >= 0.0f ) {
                Vector2D currentAccel = Vector2D.Zero;
                
                particle->Direction.X += currentAccel.X * timeInSeconds;
                particle->Direction.Y += currentAccel.Y * timeInSeconds;
                
                // Moves the particle by its constant velocity times the step time.
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                
                // Alpha approaches its end value linearly.
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                
                // Rotation changes at its own per-second rate.
                particle->Rotate += particle->DeltaRotate * timeInSeconds;
                
                // Size changes at its own per-second rate.
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
            
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Sets position, velocity, lifetime, alpha, size and rotation. Random draws are taken in a
        /// fixed order, so a seeded Random repeats its particles.
        /// </summary>
        protected unsafe void InitParticle( Random random,
                                            Layer layer,
                                            ref Vector2D position,
                                            ref Vector2D origin,
                                            ref Matrix2D transform,
                                            Particle1441800* particle
                                          )
        {
            // Only reset the required fields
            particle->EmitPosition.X  = position.X;
            // Stores the emitter context's position with the particle; Position below uses the
            // Emitter settings and origin instead.
            particle->EmitPosition.Y  = position.Y;
            
            Emitter description = layer.Emitter;
            
            // Init the position of the particle.  This is based on an object
            // space vector, which is then transformed into worldspace using
            // our wotk matrix.
            float x = (description.PositionVariance.X *
                                            ((float) random.NextDouble() * 2.0f - 1.0f)) +
                      description.EmitterPosition.X - origin.X;

            // The vertical offset is an independent draw in [-1, 1) times PositionVariance.Y.
            float y = (description.PositionVariance.Y *
                                            ((float) random.NextDouble() * 2.0f - 1.0f)) +
                      description.EmitterPosition.Y - origin.Y;
                
            // Uses only the 2x2 coefficients A..D; the offset from origin takes the place of
            // translation.
            particle->Position.X = transform.A * x + transform.B * y;
            particle->Position.Y = transform.C * x + transform.D * y;

            // Init the velocity of the particle.  Transform it into worldspace,
            // but don't include translation or scale.
            float newAngle = MathHelper.ToRadians( description.Angle +
                                                   description.AngleVariance *
                                                   ( 1.0f - (float) random.NextDouble() * 2.0f )
                                                 );
            // The angle in degrees, with variance, is converted to radians; 45 degrees gives about
            // (0.707, 0.707).
            float directionX = MathHelper.Cos( newAngle );
            float directionY = MathHelper.Sin( newAngle );

            // The direction shares the position's A..D mapping.
            particle->Direction.X  = transform.A * directionX + transform.B * directionY;
            particle->Direction.Y  = transform.C * directionX + transform.D * directionY;

            // Speed lies within SpeedVariance of Speed.
            float newSpeed = description.Speed +
                             description.SpeedVariance *
                             (1.0f - (float) random.NextDouble() * 2.0f
                             );
            
            // The unit direction times the speed gives the starting velocity.
            particle->Direction.X *= newSpeed;
            particle->Direction.Y *= newSpeed;
            
            // Init the remaining fields.
            particle->LifeTime
                    = description.LifeTime + description.LifeTimeVariance *
                                             (float) random.NextDouble();
            
            // Lifetime variance only adds time; this reciprocal turns each total change into a
            // per-second rate.
            float lifeTimePercent = 1.0f / particle->LifeTime;

            // Only the alpha channels of the start and end colours are used here.
            ColorF startColor = description.StartColor;
            ColorF endColor = description.EndColor;
            
            // Start alpha lies within StartColorVariance.A of the start colour's alpha.
            particle->ColorA = startColor.A + description.StartColorVariance.A *
                                              (1.0f - (float) random.NextDouble() * 2.0f );
            
            // Alpha rate toward a randomized end. Example: start 1, end 0 and a 2 s LifeTime give
            // -0.5 per second.
            particle->DeltaColorA
                = ( endColor.A + description.EndColorVariance.A *
                                 (1.0f - (float) random.NextDouble() * 2.0f )
                    - particle->ColorA 
                  ) * lifeTimePercent;
            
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
            
            // Rotation rate toward a randomized end over the lifetime. Example: start 90, end 0
            // and a 3 s LifeTime give -30 per second.
            particle->DeltaRotate
                = ( description.EndRotate + description.EndRotateVariance *
                                            (1.0f - (float) random.NextDouble() * 2.0f )
                    - particle->Rotate
                  ) * lifeTimePercent;
        }
    }
}
