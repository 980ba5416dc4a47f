using System;
using Evtero;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    /// <summary>
    /// Particle updater.
    /// </summary>
    public class LayerUpdater1507384 : LayerUpdater
    {
    			/// <summary>
    			/// Size of a particle.
    			/// </summary>
    			public override int ParticleSize {
    				// Byte size of one Particle1507336 record, which the layer buffer must be
    				// sized by.
    				get { return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Particle1507336)); }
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
    					// The raw byte buffer is viewed as packed Particle1507336 records while it
    					// is pinned.
    					Particle1507336* particles = (Particle1507336*) dataptr;

    					// Swap-with-last removal keeps live records packed from index 0, at the
    					// cost of order.
    					for(int i = 0; i < layer.ParticlesCount; i++) {
    						if(!StepParticle(layer.Emitter, &particles[i], deltaTime)) {
    							layer.ParticlesCount--;
    							particles[i] = particles[layer.ParticlesCount];
    							// Index i is stepped again because it now holds the record moved
    							// from the end.
    							i--;
    						}
    					}

    					// create particles
    					Emitter description = layer.Emitter;
    					// Emitter contexts keep their own elapsed time, leftover time and
    					// position. The particle limit is shared by all of them.
    					EmitterContext[] emitters = layer.EmitterContexts;

    					// The limit never exceeds buffer capacity. A negative ParticleLimit wraps
    					// to a large uint and the capacity applies.
    					uint maxParticles = (uint) layer.Emitter.ParticleLimit;
    					if(maxParticles > layer.Capacity) maxParticles = layer.Capacity;

    					// get emission rate
    					float emissionRate = description.EmissionRate;

    					// EmissionRate is the interval in seconds per particle. Zero or below
    					// means no emission and keeps the loop finite.
    					if(emissionRate > 0.0f) {
    						for(int i = 0; i < layer.EmittersCount; i++) {
    							// step emitter time
    							float elapsedTime = (emitters[i].ElapsedTime += deltaTime);

    							// continue emission as necessary
    							if(description.Duration == -1.0f || elapsedTime <= description.Duration) {
    								// Carry plus frame time. For example, 0.002 s + 0.033 s =
    								// 0.035 s.
    								float emitCount = emitters[i].EmitCount + deltaTime;

    								// At a rate of 0.01 s that makes three births with 0.005 s
    								// left, bounded by the limit.
    								while(emitCount >= emissionRate && layer.ParticlesCount < maxParticles) {
    									emitCount -= emissionRate;

    									InitParticle(random, layer, ref emitters[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);

    									// A newborn particle is advanced by its share of the
    									// frame. One that dies at once does not take the slot.
    									if(StepParticle(description, &particles[layer.ParticlesCount], emitCount))
    										layer.ParticlesCount++;
    								}

    								// Backlog held back by the limit is cut below one interval,
    								// preventing a burst once slots free up.
    								while(emitCount >= emissionRate)
    									emitCount %= emissionRate;

    								// The remainder persists, so rates finer than a frame keep
    								// their average.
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
    			protected unsafe bool StepParticle(Emitter description, Particle1507336* particle, float timeInSeconds) {
    				(*particle).LifeTime -= timeInSeconds;

    				// Zero remaining lifetime is still alive. Only negative values remove the
    				// particle.
    				if((*particle).LifeTime >= 0.0f) {
    					// No acceleration applies here, so particles move in straight lines at
    					// constant speed.
    					Vector2D accel = Vector2D.Zero;

    					(*particle).Direction.X += accel.X * timeInSeconds;
    					(*particle).Direction.Y += accel.Y * timeInSeconds;

    					(*particle).Position.X += (*particle).Direction.X * timeInSeconds;
    					(*particle).Position.Y += (*particle).Direction.Y * timeInSeconds;

    					(*particle).ColorB += (*particle).DeltaColorB * timeInSeconds;
    					(*particle).ColorA += (*particle).DeltaColorA * timeInSeconds;

    					(*particle).Rotate += (*particle).DeltaRotate * timeInSeconds;

    					(*particle).SizeX += (*particle).DeltaSizeX * timeInSeconds;

    					// Blue and alpha colour, rotation and X size all change linearly over the
    					// particle's life.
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
    			protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1507336* particle) {
    				(*particle).EmitPosition.X = position.X;
    				(*particle).EmitPosition.Y = position.Y;

    				// The emitter description supplies all base values and variances.
    				Emitter description = layer.Emitter;

    				// position
    				float rand1, rand2, rand3;
    				// Mapped to [-1,1) times the variance. For example, 0.9 with a variance of 5
    				// gives +4.
    				rand1 = (float) random.NextDouble();
    				rand1 = description.PositionVariance.X * (rand1 * 2.0f - 1.0f);
    				// Relative to the layer origin, so the layer matrix pivots on the layer
    				// centre.
    				float posx = rand1 + description.EmitterPosition.X - origin.X;
    				rand2 = (float) random.NextDouble();
    				rand2 = description.PositionVariance.Y * (rand2 * 2.0f - 1.0f);
    				float posy = rand2 + description.EmitterPosition.Y - origin.Y;
    				(*particle).Position.X = transform.A * posx + transform.B * posy;
    				(*particle).Position.Y = transform.C * posx + transform.D * posy;

    				// direction
    				rand3 = (float) random.NextDouble();
    				// Mapped to (-1,1], a symmetric spread around the base angle.
    				rand3 = 1.0f - rand3 * 2.0f;
    				float particleAngle = MathHelper.ToRadians(description.Angle + (description.AngleVariance * rand3));
    				float cosVal = MathHelper.Cos(particleAngle),
    					  sinVal = MathHelper.Sin(particleAngle);
    				(*particle).Direction.X = transform.A * cosVal + transform.B * sinVal;
    				(*particle).Direction.Y = transform.C * cosVal + transform.D * sinVal;

    				// velocity
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				// Speed turns the unit direction into a velocity in units per second.
    				float speed = description.Speed + (description.SpeedVariance * rand3);
    				(*particle).Direction.X *= speed;
    				(*particle).Direction.Y *= speed;

    				(*particle).LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();

    				// color
    				float invLifeTime = 1.0f / (*particle).LifeTime;

    				// Per-second deltas make each value land on its randomised end exactly when
    				// LifeTime hits zero.
    				ColorF startColor = description.StartColor;
    				ColorF endColor = description.EndColor;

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

    				// rotation
    				rand3 = (float) random.NextDouble();
    				// Rotation follows the same start plus delta scheme. For example, 0 to 180
    				// over 3 s gives 60 per second.
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).Rotate = description.StartRotate + description.StartRotateVariance * rand3;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).DeltaRotate = (description.EndRotate + description.EndRotateVariance * rand3 - (*particle).Rotate) * invLifeTime;
    			}
    }
}
