/*
 * Advances and spawns one layer's particles, whose records are Particle1048648 structs packed back
 * to back in the layer's ParticlesData byte buffer. Update first steps every live particle and
 * compacts dead ones out. Then, for each emitter context, it adds the frame time to a budget and
 * spawns particles from that budget until the budget or the particle cap runs out. InitParticle
 * seeds a record from the layer's Emitter settings plus random variance, using the caller's origin
 * and the A..D part of its transform. StepParticle applies radial and tangential acceleration
 * around the point (0,0), integrates velocity and position, and grows the size. ParticlesCount and
 * each EmitterContext's ElapsedTime and EmitCount carry state from one call to the next.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    public class LayerUpdater1048696 : LayerUpdater
    {
        /// <summary>
        /// Byte size of one Particle1048648 record, the struct that Update lays over ParticlesData;
        /// Marshal.SizeOf reports its marshaled (unmanaged) size.
        /// </summary>
        public override int ParticleSize
        {
            get { return Marshal.SizeOf(typeof(Particle1048648)); }
        }
        
        /// <summary>
        /// frameTime is in milliseconds (it is scaled by 0.001 below), so a 16 ms frame advances
        /// everything by 0.016 s. Existing particles are stepped before any new ones are made, so a
        /// particle spawned in this call gets only its single spawn-time step.
        /// </summary>
        public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Convert to s.
            float timeInSeconds = frameTime * 0.001f;
            
            // Pinning the managed array stops the garbage collector from moving it while raw
            // pointers into it are in use; those pointers are valid only inside this block.
            fixed (byte* particlesData = layer.ParticlesData)
            {
                // Reinterprets the bytes as an array of records, so index p addresses byte offset
                // p times the record size; every index below Capacity is assumed to fall inside
                // ParticlesData.
                Particle1048648* particlesIndex = (Particle1048648*) particlesData;
                
                // Update all active particles.
                for ( int p = 0; p < layer.ParticlesCount; ++p )
                {
                    // A dead particle is removed by swap-and-pop: the last live record is copied
                    // into slot p and the count shrinks, so each removal costs O(1) but particle
                    // order is not kept.
                    if ( !StepParticle( layer.Emitter, &particlesIndex[ p ], timeInSeconds ) ) {
                        layer.ParticlesCount--;
                        
                        particlesIndex[ p ] = particlesIndex[ layer.ParticlesCount ];
                        
                        // Slot p is visited again because it now holds the former last particle,
                        // which has not been stepped this frame. Example: with 5 live particles
                        // and slot 1 dead, slot 4 moves to slot 1, the count becomes 4, and slot 1
                        // is stepped next.
                        --p;
                   }
                }

                // Generate new particles.
                Emitter description = layer.Emitter;
                
                EmitterContext[] emitterContexts = layer.EmitterContexts;
                
                // The spawn cap is the emitter's ParticleLimit, clamped to Capacity below, and it
                // is shared by all emitter contexts of the layer.
                uint maxParticles = ( uint) description.ParticleLimit;
                
                // Clamp the max particles to our capacity, we don't want to write particles out of memory.
                if ( maxParticles  > layer.Capacity ) {
                    maxParticles = layer.Capacity;
                }

                // EmissionRate works as a time interval in seconds: one particle is spawned for
                // each EmissionRate seconds accumulated. At 0 or below nothing is spawned, and
                // ElapsedTime and EmitCount are not advanced either.
                float emissionRate = description.EmissionRate;
                if (emissionRate > 0)
                {
                    for ( int e = 0; e < layer.EmittersCount; ++e )
                    {
                        // The ref local writes the added time straight back into the array
                        // element, so ElapsedTime keeps counting across calls, even after Duration
                        // has passed.
                        ref float elapsedTime = ref emitterContexts[ e ].ElapsedTime;
                        float currentElapsedTime = elapsedTime += timeInSeconds;
                    
                        // Stop emiting after duration expired.
                        if ( description.Duration == -1.0f ||
                                 currentElapsedTime <= description.Duration
                           ) {
                            // Check if we can emit new particles.
                            float emitCount = emitterContexts[ e ].EmitCount + timeInSeconds;
                        
                            // Example: EmissionRate 0.1, stored EmitCount 0.02 and a 250 ms frame
                            // give a budget of 0.27. Two particles are spawned, leaving 0.17 and
                            // then 0.07, and 0.07 is saved for the next frame.
                            while ( emitCount >= emissionRate &&
                                    layer.ParticlesCount < maxParticles 
                            ) {
                                // The budget is cut before the new particle is stepped, so it now
                                // equals the frame time still left after this particle's spawn
                                // moment. In the example above, the first particle is stepped 0.17
                                // s and the second 0.07 s.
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
                                    // Only a particle that survives its first step is kept.
                                    // Otherwise its slot is overwritten by the next spawn, and the
                                    // budget spent on it stays spent.
                                    layer.ParticlesCount++;
                                }
                            }
                            
                            // This is reached only when the loop stopped at the particle cap.
                            // Whole leftover intervals are dropped so that a backlog does not
                            // burst out once room frees up. Example: 0.35 with rate 0.1 becomes
                            // 0.05.
                            if ( emitCount >= emissionRate ) {
                                emitCount %= emissionRate;
                            }
                            
                            // The remainder is saved only while the emitter is within its
                            // Duration; a Duration of exactly -1 means emission never expires.
                            emitterContexts[ e ].EmitCount = emitCount;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Subtracts timeInSeconds from the particle's LifeTime and returns false as soon as it
        /// goes negative, leaving the rest of the record untouched; otherwise it moves and resizes
        /// the particle and returns true.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle1048648* particle, float timeInSeconds)
        {
            // Decrement life
            particle->LifeTime -= timeInSeconds;

            // A LifeTime of exactly 0 still counts as alive for this step.
            if ( particle->LifeTime >= 0.0f ) {
                Vector2D currentAccel = Vector2D.Zero;
            
                // The radial and tangential term needs a direction from (0,0) to the particle, and
                // there is none when the particle sits exactly at (0,0); in that case the
                // acceleration stays zero.
                if ( particle->Position.X != 0.0f || particle->Position.Y != 0.0f ) {
                    Vector2D temp;
                    Vector2D.Normalize( ref particle->Position, out temp );
                    
                    // Rotates the unit direction by -90 degrees to get the tangent. Example:
                    // position (3,4) normalizes to (0.6,0.8), and the tangent is (0.8,-0.6).
                    Vector2D tangent = new Vector2D( temp.Y, -temp.X );
                    
                    // A positive RadialAccel pushes away from (0,0) and a negative one pulls
                    // toward it; with RadialAccel 10 the example gives (6,8).
                    temp.X *= particle->RadialAccel;
                    temp.Y *= particle->RadialAccel;

                    tangent.X *= particle->TangentialAccel;
                    tangent.Y *= particle->TangentialAccel;

                    // The total acceleration is the sum of both parts; with TangentialAccel 5 the
                    // example adds (4,-3), giving (10,5).
                    currentAccel.X = temp.X + tangent.X;
                    currentAccel.Y = temp.Y + tangent.Y;
                }
                
                // Velocity is updated before position, so the position moves with the new velocity
                // (semi-implicit Euler).
                particle->Direction.X += currentAccel.X * timeInSeconds;
                particle->Direction.Y += currentAccel.Y * timeInSeconds;
                
                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;
                
                // Size changes linearly, at the per-second rate fixed in InitParticle.
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
            
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Fills each field that StepParticle reads, drawing random values from random in a fixed
        /// order, so reordering the draws changes the results for a seeded Random.
        /// </summary>
        protected unsafe void InitParticle( Random random,
                                            Layer layer,
                                            ref Vector2D position,
                                            ref Vector2D origin,
                                            ref Matrix2D transform,
                                            Particle1048648* particle
                                          )
        {
            // Only reset the required fields
            particle->EmitPosition.X  = position.X;
            // Stores the emitter context's position with the particle; the Position computed below
            // comes from the Emitter settings and origin instead.
            particle->EmitPosition.Y  = position.Y;
            
            Emitter description = layer.Emitter;
            
            // Init the position of the particle.  This is based on an object
            // space vector, which is then transformed into worldspace using
            // our wotk matrix.
            float x = (description.PositionVariance.X *
                                            ((float) random.NextDouble() * 2.0f - 1.0f)) +
                      description.EmitterPosition.X - origin.X;

            // (NextDouble() * 2 - 1) lies in [-1, 1), so the start point falls within
            // PositionVariance on either side of EmitterPosition, taken relative to origin.
            float y = (description.PositionVariance.Y *
                                            ((float) random.NextDouble() * 2.0f - 1.0f)) +
                      description.EmitterPosition.Y - origin.Y;
                
            // Only the 2x2 part A, B, C, D of the transform is applied, and origin was subtracted
            // above in place of a translation. With A = D = 1 and B = C = 0, (x, y) is kept as is.
            particle->Position.X = transform.A * x + transform.B * y;
            particle->Position.Y = transform.C * x + transform.D * y;

            // Init the velocity of the particle.  Transform it into worldspace,
            // but don't include translation or scale.
            float newAngle = MathHelper.ToRadians( description.Angle +
                                                   description.AngleVariance *
                                                   ( 1.0f - (float) random.NextDouble() * 2.0f )
                                                 );
            // Angle and AngleVariance are in degrees; an angle of 90 with no variance gives (0,1)
            // before the transform.
            float directionX = MathHelper.Cos( newAngle );
            float directionY = MathHelper.Sin( newAngle );

            // The direction goes through the same A..D coefficients as the position.
            particle->Direction.X  = transform.A * directionX + transform.B * directionY;
            particle->Direction.Y  = transform.C * directionX + transform.D * directionY;

            // (1 - NextDouble() * 2) lies in (-1, 1], so the speed is Speed plus or minus up to
            // SpeedVariance.
            float newSpeed = description.Speed +
                             description.SpeedVariance *
                             (1.0f - (float) random.NextDouble() * 2.0f
                             );
            
            particle->Direction.X *= newSpeed;
            particle->Direction.Y *= newSpeed;
            
            // Each particle gets its own radial and tangential acceleration, drawn once here and
            // reused by every step.
            particle->RadialAccel
                = description.RadialAccel + description.RadialAccelVariance *
                                            (1.0f - (float) random.NextDouble() * 2.0f
                                            );
            
            particle->TangentialAccel
                = description.TangentialAccel + description.TangentialAccelVariance *
                                                (1.0f - (float) random.NextDouble() * 2.0f
                                                );

            // Init the remaining fields.
            particle->LifeTime
                    = description.LifeTime + description.LifeTimeVariance *
                                             (float) random.NextDouble();
            
            // The LifeTime variance only adds, between 0 and LifeTimeVariance. Its reciprocal
            // turns a start-to-end change into a per-second rate.
            float lifeTimePercent = 1.0f / particle->LifeTime;

            particle->SizeX  = description.StartSize.X + description.StartSizeVariance.X *
                                                         (1.0f - (float) random.NextDouble() * 2.0f );
            
            // This rate takes the size from its start to a randomized end over the whole lifetime.
            // Example: start 10, end 30 and a 2 s LifeTime give a DeltaSizeX of 10 per second.
            particle->DeltaSizeX
                    = ( description.EndSize.X + description.EndSizeVariance.X *
                                                (1.0f - (float) random.NextDouble() * 2.0f )
                        - particle->SizeX 
                      ) * lifeTimePercent;
        }
    }
}
