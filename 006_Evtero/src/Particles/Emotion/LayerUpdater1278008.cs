using System;
using Evtero;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    /// <summary>
    /// Particle updater.
    /// </summary>
    public class LayerUpdater1278008 : LayerUpdater
    {
    			/// <summary>
    			/// Size of a particle.
    			/// </summary>
    			public override int ParticleSize {
    				// Byte size of one Particle1277960 record, used to size the raw buffer that
    				// Update treats as a record array.
    				get { return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Particle1277960)); }
    			}

    			/// <summary>
    			/// Updates the layer.
    			/// </summary>
    			/// <param name='layer'>
    			/// The layer to be updated.
    			/// </param>
    			/// <param name='random'>
    			/// System.Random instance to be used.
    			/// </param>
    			/// <param name='origin'>
    			/// The center of the layer.
    			/// </param>
    			/// <param name='transform'>
    			/// The transform of the layer (general angle and scale).
    			/// </param>
    			/// <param name='frameTime'>
    			/// Time elapsed since last frame.
    			/// </param>
    			public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) {
    				// frameTime is in milliseconds
    				float deltaTime = frameTime * 0.001f;

    				// update particles
    				fixed(byte* dataptr = layer.ParticlesData) {
    					// The byte buffer is read as packed Particle1277960 records and is pinned
    					// only inside this fixed block.
    					Particle1277960* particles = (Particle1277960*) dataptr;

    					// Removal swaps the last live record into the dead one's slot. This keeps
    					// 0 to ParticlesCount-1 packed but changes draw order.
    					for(int i = 0; i < layer.ParticlesCount; i++) {
    						if(!StepParticle(layer.Emitter, &particles[i], deltaTime)) {
    							layer.ParticlesCount--;
    							particles[i] = particles[layer.ParticlesCount];
    							// The moved record has not been stepped yet, so index i is visited
    							// again.
    							i--;
    						}
    					}

    					// create particles
    					Emitter description = layer.Emitter;
    					// Emitter contexts each keep their own timing and position but share the
    					// layer's buffer and limit.
    					EmitterContext[] emitters = layer.EmitterContexts;

    					// Capped by the buffer capacity so new particles always fit. A negative
    					// limit turns into a large uint and is then capped.
    					uint maxParticles = (uint) layer.Emitter.ParticleLimit;
    					if(maxParticles > layer.Capacity) maxParticles = layer.Capacity;

    					// get emission rate
    					float emissionRate = description.EmissionRate;

    					// The rate is seconds per particle. A value of zero or below turns
    					// emission off and guards the while loop.
    					if(emissionRate > 0.0f) {
    						for(int i = 0; i < layer.EmittersCount; i++) {
    							// step emitter time
    							float elapsedTime = (emitters[i].ElapsedTime += deltaTime);

    							// continue emission as necessary
    							if(description.Duration == -1.0f || elapsedTime <= description.Duration) {
    								// Accumulated time owed for emission. For example, 0.003 s +
    								// 0.016 s = 0.019 s.
    								float emitCount = emitters[i].EmitCount + deltaTime;

    								// At a rate of 0.005 s, 0.019 s yields three particles with
    								// 0.004 s left, unless the limit is reached first.
    								while(emitCount >= emissionRate && layer.ParticlesCount < maxParticles) {
    									emitCount -= emissionRate;

    									InitParticle(random, layer, ref emitters[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);

    									// The newborn particle is aged by the remaining time,
    									// spreading births across the frame. If it is already
    									// expired, the slot stays free.
    									if(StepParticle(description, &particles[layer.ParticlesCount], emitCount))
    										layer.ParticlesCount++;
    								}

    								// If the limit blocked emission, the excess is reduced below
    								// one interval so no burst follows.
    								while(emitCount >= emissionRate)
    									emitCount %= emissionRate;

    								// The sub-interval remainder carries into the next frame.
    								emitters[i].EmitCount = emitCount;
    							}
    						}
    					}
    				}
    			}

    			/// <summary>
    			/// Step the particle.
    			/// </summary>
    			/// <returns>
    			/// True if particle is still alive, false if it's dead confirmed.
    			/// </returns>
    			/// <param name='description'>
    			/// Description of the emitter.
    			/// </param>
    			/// <param name='particle'>
    			/// Particle to be updated.
    			/// </param>
    			/// <param name='timeInSeconds'>
    			/// Time elapsed since last frame.
    			/// </param>
    			protected unsafe bool StepParticle(Emitter description, Particle1277960* particle, float timeInSeconds) {
    				(*particle).LifeTime -= timeInSeconds;

    				// Particles live while LifeTime is zero or above.
    				if((*particle).LifeTime >= 0.0f) {
    					// This updater adds no acceleration, so velocity stays constant and
    					// movement is linear.
    					Vector2D accel = Vector2D.Zero;

    					(*particle).Direction.X += accel.X * timeInSeconds;
    					(*particle).Direction.Y += accel.Y * timeInSeconds;

    					(*particle).Position.X += (*particle).Direction.X * timeInSeconds;
    					(*particle).Position.Y += (*particle).Direction.Y * timeInSeconds;

    					(*particle).ColorG += (*particle).DeltaColorG * timeInSeconds;
    					(*particle).ColorB += (*particle).DeltaColorB * timeInSeconds;
    					(*particle).ColorA += (*particle).DeltaColorA * timeInSeconds;

    					(*particle).SizeX += (*particle).DeltaSizeX * timeInSeconds;

    					// Only the green, blue and alpha channels and the X size change over time
    					// here.
    					return true;
    				} else
    					return false;
    			}

    			/// <summary>
    			/// Initializes a particle.
    			/// </summary>
    			/// <param name='random'>
    			/// System.Random instance to be used.
    			/// </param>
    			/// <param name='layer'>
    			/// Layer of emitter.
    			/// </param>
    			/// <param name='position'>
    			/// Context position of the emitter.
    			/// </param>
    			/// <param name='origin'>
    			/// Origin of the layer.
    			/// </param>
    			/// <param name='transform'>
    			/// Transformation matrix of the layer
    			/// </param>
    			/// <param name='particle'>
    			/// Particle to be initialized.
    			/// </param>
    			protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1277960* particle) {
    				(*particle).EmitPosition.X = position.X;
    				(*particle).EmitPosition.Y = position.Y;

    				// Every random value is drawn from this emitter description.
    				Emitter description = layer.Emitter;

    				// position
    				float rand1, rand2, rand3;
    				// Mapped from [0,1) to [-1,1) and scaled by the variance. For example, 0.25
    				// with a variance of 8 gives -4.
    				rand1 = (float) random.NextDouble();
    				rand1 = description.PositionVariance.X * (rand1 * 2.0f - 1.0f);
    				// Subtracting the origin makes the layer matrix below rotate and scale around
    				// the layer centre.
    				float posx = rand1 + description.EmitterPosition.X - origin.X;
    				rand2 = (float) random.NextDouble();
    				rand2 = description.PositionVariance.Y * (rand2 * 2.0f - 1.0f);
    				float posy = rand2 + description.EmitterPosition.Y - origin.Y;
    				(*particle).Position.X = transform.A * posx + transform.B * posy;
    				(*particle).Position.Y = transform.C * posx + transform.D * posy;

    				// direction
    				rand3 = (float) random.NextDouble();
    				// Mapped to (-1,1], which is symmetric around the base value.
    				rand3 = 1.0f - rand3 * 2.0f;
    				// The angle is in degrees. The unit direction is then transformed by the layer
    				// matrix.
    				float particleAngle = MathHelper.ToRadians(description.Angle + (description.AngleVariance * rand3));
    				float cosVal = MathHelper.Cos(particleAngle),
    					  sinVal = MathHelper.Sin(particleAngle);
    				(*particle).Direction.X = transform.A * cosVal + transform.B * sinVal;
    				(*particle).Direction.Y = transform.C * cosVal + transform.D * sinVal;

    				// velocity
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				// Speed scales the unit direction into a velocity. For example, 50 ± 10 gives
    				// 40 to 60 units per second.
    				float speed = description.Speed + (description.SpeedVariance * rand3);
    				(*particle).Direction.X *= speed;
    				(*particle).Direction.Y *= speed;

    				(*particle).LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();

    				// color
    				float invLifeTime = 1.0f / (*particle).LifeTime;

    				// Each channel stores a start value and a per-second delta, so it reaches its
    				// randomised end value as LifeTime reaches zero.
    				ColorF startColor = description.StartColor;
    				ColorF endColor = description.EndColor;

    				// Start and end draw separate random numbers, so a channel can rise or fall.
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).ColorG = startColor.G + description.StartColorVariance.G * rand3;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).DeltaColorG = (endColor.G + description.EndColorVariance.G * rand3 - (*particle).ColorG) * invLifeTime;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).ColorB = startColor.B + description.StartColorVariance.B * rand3;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).DeltaColorB = (endColor.B + description.EndColorVariance.B * rand3 - (*particle).ColorB) * invLifeTime;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).ColorA = startColor.A + description.StartColorVariance.A * rand3;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).DeltaColorA = (endColor.A + description.EndColorVariance.A * rand3 - (*particle).ColorA) * invLifeTime;

    				// size
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).SizeX = description.StartSize.X + description.StartSizeVariance.X * rand3;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * rand3 - (*particle).SizeX) * invLifeTime;
    			}
    }
}
