using System;
using Evtero;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    /// <summary>
    /// Particle updater with maths blocks:
    /// ADD, ADD, VECTORIAL_SPEED, GRAVITY
    /// </summary>
    public class LayerUpdater1196216 : LayerUpdater
    {
    			/// <summary>
    			/// Size of a particle.
    			/// </summary>
    			public override int ParticleSize {
    				// Byte size of one Particle1196040 record, used to size the layer's raw
    				// buffer.
    				get { return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Particle1196040)); }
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
    					// The pinned byte buffer is treated as packed Particle1196040 records.
    					Particle1196040* particles = (Particle1196040*) dataptr;

    					// Swap-with-last removal keeps live records packed from index 0, but order
    					// is lost.
    					for(int i = 0; i < layer.ParticlesCount; i++) {
    						if(!StepParticle(layer.Emitter, &particles[i], deltaTime)) {
    							layer.ParticlesCount--;
    							particles[i] = particles[layer.ParticlesCount];
    							// The record just moved into slot i is stepped by revisiting i.
    							i--;
    						}
    					}

    					// create particles
    					Emitter description = layer.Emitter;
    					// Contexts keep separate timing and position. They share one buffer and
    					// one limit.
    					EmitterContext[] emitters = layer.EmitterContexts;

    					// The limit is held within buffer capacity. A negative value wraps to a
    					// large uint and is capped.
    					uint maxParticles = (uint) layer.Emitter.ParticleLimit;
    					if(maxParticles > layer.Capacity) maxParticles = layer.Capacity;

    					// get emission rate
    					float emissionRate = description.EmissionRate;

    					// The rate is seconds per particle. Zero or below stops emission and keeps
    					// the loop finite.
    					if(emissionRate > 0.0f) {
    						for(int i = 0; i < layer.EmittersCount; i++) {
    							// step emitter time
    							float elapsedTime = (emitters[i].ElapsedTime += deltaTime);

    							// continue emission as necessary
    							if(description.Duration == -1.0f || elapsedTime <= description.Duration) {
    								// Pending emission time. For example, 0.006 s + 0.016 s =
    								// 0.022 s.
    								float emitCount = emitters[i].EmitCount + deltaTime;

    								// At a rate of 0.01 s that gives two particles with 0.002 s
    								// left, if the limit allows.
    								while(emitCount >= emissionRate && layer.ParticlesCount < maxParticles) {
    									emitCount -= emissionRate;

    									InitParticle(random, layer, ref emitters[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);

    									// The newborn particle is aged by the remaining time. If
    									// it is already dead, the slot stays free.
    									if(StepParticle(description, &particles[layer.ParticlesCount], emitCount))
    										layer.ParticlesCount++;
    								}

    								// Backlog blocked by the limit is cut below one interval so no
    								// burst follows.
    								while(emitCount >= emissionRate)
    									emitCount %= emissionRate;

    								// The remainder carries into the next frame.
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
    			protected unsafe bool StepParticle(Emitter description, Particle1196040* particle, float timeInSeconds) {
    				(*particle).LifeTime -= timeInSeconds;

    				// Only a negative LifeTime ends the particle.
    				if((*particle).LifeTime >= 0.0f) {
    					Vector2D accel = Vector2D.Zero;
    					// Gravity is a constant acceleration in layer space, the same for every
    					// particle of this emitter.
    					accel.X += description.Gravity.X;
    					accel.Y += description.Gravity.Y;

    					(*particle).Direction.X += accel.X * timeInSeconds;
    					(*particle).Direction.Y += accel.Y * timeInSeconds;

    					(*particle).Position.X += (*particle).Direction.X * timeInSeconds;
    					(*particle).Position.Y += (*particle).Direction.Y * timeInSeconds;

    					(*particle).ColorR += (*particle).DeltaColorR * timeInSeconds;
    					(*particle).ColorA += (*particle).DeltaColorA * timeInSeconds;

    					(*particle).SizeX += (*particle).DeltaSizeX * timeInSeconds;

    					// Velocity changes before position, so gravity acts within the same step.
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
    			protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1196040* particle) {
    				(*particle).EmitPosition.X = position.X;
    				(*particle).EmitPosition.Y = position.Y;

    				// Base values and variances all come from this description.
    				Emitter description = layer.Emitter;

    				// position
    				float rand1, rand2, rand3;
    				// Mapped to [-1,1) times the variance. For example, 0.1 with a variance of 10
    				// gives -8.
    				rand1 = (float) random.NextDouble();
    				rand1 = description.PositionVariance.X * (rand1 * 2.0f - 1.0f);
    				// Relative to the layer origin so the matrix pivots on the layer centre.
    				float posx = rand1 + description.EmitterPosition.X - origin.X;
    				rand2 = (float) random.NextDouble();
    				rand2 = description.PositionVariance.Y * (rand2 * 2.0f - 1.0f);
    				float posy = rand2 + description.EmitterPosition.Y - origin.Y;
    				(*particle).Position.X = transform.A * posx + transform.B * posy;
    				(*particle).Position.Y = transform.C * posx + transform.D * posy;

    				// direction
    				rand3 = (float) random.NextDouble();
    				// Mapped to (-1,1], a symmetric spread around the base angle in degrees.
    				rand3 = 1.0f - rand3 * 2.0f;
    				float particleAngle = MathHelper.ToRadians(description.Angle + (description.AngleVariance * rand3));
    				float cosVal = MathHelper.Cos(particleAngle),
    					  sinVal = MathHelper.Sin(particleAngle);
    				(*particle).Direction.X = transform.A * cosVal + transform.B * sinVal;
    				(*particle).Direction.Y = transform.C * cosVal + transform.D * sinVal;

    				// velocity
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				// Speed turns the unit direction into the initial velocity that gravity then
    				// changes.
    				float speed = description.Speed + (description.SpeedVariance * rand3);
    				(*particle).Direction.X *= speed;
    				(*particle).Direction.Y *= speed;

    				(*particle).LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();

    				// color
    				float invLifeTime = 1.0f / (*particle).LifeTime;

    				// Red and alpha each store a start value and a per-second delta that ends at
    				// the randomised end value when LifeTime reaches zero.
    				ColorF startColor = description.StartColor;
    				ColorF endColor = description.EndColor;

    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).ColorR = startColor.R + description.StartColorVariance.R * rand3;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).DeltaColorR = (endColor.R + description.EndColorVariance.R * rand3 - (*particle).ColorR) * invLifeTime;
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
