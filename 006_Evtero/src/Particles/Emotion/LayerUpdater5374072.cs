using System;
using Evtero;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    /// <summary>
    /// Particle updater with maths blocks:
    /// ADD, ADD, VECTORIAL_SPEED, TANGENT, FRAME
    /// </summary>
    public class LayerUpdater5374072 : LayerUpdater
    {
    			/// <summary>
    			/// Size of a particle.
    			/// </summary>
    			public override int ParticleSize {
    				// Byte size of one Particle5374024 record, used to size the raw particle
    				// buffer.
    				get { return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Particle5374024)); }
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
    					// The pinned byte buffer is treated as packed Particle5374024 records.
    					Particle5374024* particles = (Particle5374024*) dataptr;

    					// Dead particles are replaced by the last live one, which keeps the array
    					// packed but not ordered.
    					for(int i = 0; i < layer.ParticlesCount; i++) {
    						if(!StepParticle(layer.Emitter, &particles[i], deltaTime)) {
    							layer.ParticlesCount--;
    							particles[i] = particles[layer.ParticlesCount];
    							// Index i is revisited so the record moved into it gets stepped
    							// this frame.
    							i--;
    						}
    					}

    					// create particles
    					Emitter description = layer.Emitter;
    					// Contexts hold per-emitter timing and position. All of them fill the same
    					// buffer under one limit.
    					EmitterContext[] emitters = layer.EmitterContexts;

    					// Capped to capacity so writes stay in the buffer. A negative limit
    					// becomes a large uint and is capped.
    					uint maxParticles = (uint) layer.Emitter.ParticleLimit;
    					if(maxParticles > layer.Capacity) maxParticles = layer.Capacity;

    					// get emission rate
    					float emissionRate = description.EmissionRate;

    					// The rate is seconds between particles. A value of zero or below disables
    					// emission and guards the loop.
    					if(emissionRate > 0.0f) {
    						for(int i = 0; i < layer.EmittersCount; i++) {
    							// step emitter time
    							float elapsedTime = (emitters[i].ElapsedTime += deltaTime);

    							// continue emission as necessary
    							if(description.Duration == -1.0f || elapsedTime <= description.Duration) {
    								// Time owed for emission. For example, 0.004 s + 0.016 s =
    								// 0.02 s.
    								float emitCount = emitters[i].EmitCount + deltaTime;

    								// At a rate of 0.008 s, 0.02 s gives two particles with 0.004
    								// s left, subject to the limit.
    								while(emitCount >= emissionRate && layer.ParticlesCount < maxParticles) {
    									emitCount -= emissionRate;

    									InitParticle(random, layer, ref emitters[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);

    									// The newborn particle is aged by the leftover time so
    									// births spread across the frame. If it would already be
    									// dead, the slot is reused.
    									if(StepParticle(description, &particles[layer.ParticlesCount], emitCount))
    										layer.ParticlesCount++;
    								}

    								// Excess held back by the limit is reduced below one interval
    								// to avoid a later burst.
    								while(emitCount >= emissionRate)
    									emitCount %= emissionRate;

    								// The sub-interval carry is kept for the next frame.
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
    			protected unsafe bool StepParticle(Emitter description, Particle5374024* particle, float timeInSeconds) {
    				(*particle).LifeTime -= timeInSeconds;

    				// Only a negative LifeTime removes the particle.
    				if((*particle).LifeTime >= 0.0f) {
    					Vector2D accel = Vector2D.Zero;

    					// extended data
    					if((*particle).Position.X != 0.0f || (*particle).Position.Y != 0.0f) {
    					// Position is relative to the layer origin, so the pull is about the layer
    					// centre. At the exact origin no direction exists, so no pull is added.
    					Vector2D normPos;
    					Vector2D.Normalize(ref (*particle).Position, out normPos);

    					// The unit position turned 90 degrees gives the tangent. For example,
    					// (0,1) becomes (1,0).
    					Vector2D tangent = new Vector2D(normPos.Y, -normPos.X);

    					normPos.X *= (*particle).RadialAccel;
    					normPos.Y *= (*particle).RadialAccel;
    					tangent.X *= (*particle).TangentialAccel;
    					tangent.Y *= (*particle).TangentialAccel;

    					accel.X = normPos.X + tangent.X;
    					accel.Y = normPos.Y + tangent.Y;
    				}

    					(*particle).Direction.X += accel.X * timeInSeconds;
    					(*particle).Direction.Y += accel.Y * timeInSeconds;

    					(*particle).Position.X += (*particle).Direction.X * timeInSeconds;
    					(*particle).Position.Y += (*particle).Direction.Y * timeInSeconds;

    					(*particle).ColorA += (*particle).DeltaColorA * timeInSeconds;

    					(*particle).SizeX += (*particle).DeltaSizeX * timeInSeconds;

    					(*particle).Frame += timeInSeconds * (*particle).FrameSpeed;

    					// Velocity is updated before position, and the frame index advances by
    					// FrameSpeed frames per second.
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
    			protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle5374024* particle) {
    				(*particle).EmitPosition.X = position.X;
    				(*particle).EmitPosition.Y = position.Y;

    				// All base values and variances come from this description.
    				Emitter description = layer.Emitter;

    				// position
    				float rand1, rand2, rand3;
    				// Mapped to [-1,1) times the variance. For example, 0.5 gives 0, the centre.
    				rand1 = (float) random.NextDouble();
    				rand1 = description.PositionVariance.X * (rand1 * 2.0f - 1.0f);
    				// Subtracting the origin makes the matrix scale and rotate about the layer
    				// centre.
    				float posx = rand1 + description.EmitterPosition.X - origin.X;
    				rand2 = (float) random.NextDouble();
    				rand2 = description.PositionVariance.Y * (rand2 * 2.0f - 1.0f);
    				float posy = rand2 + description.EmitterPosition.Y - origin.Y;
    				(*particle).Position.X = transform.A * posx + transform.B * posy;
    				(*particle).Position.Y = transform.C * posx + transform.D * posy;

    				// direction
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				float particleAngle = MathHelper.ToRadians(description.Angle + (description.AngleVariance * rand3));
    				float cosVal = MathHelper.Cos(particleAngle),
    					  sinVal = MathHelper.Sin(particleAngle);
    				(*particle).Direction.X = transform.A * cosVal + transform.B * sinVal;
    				(*particle).Direction.Y = transform.C * cosVal + transform.D * sinVal;

    				// velocity
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				// Speed scales the unit direction into a velocity. The radial and tangential
    				// pull then bends it each step.
    				float speed = description.Speed + (description.SpeedVariance * rand3);
    				(*particle).Direction.X *= speed;
    				(*particle).Direction.Y *= speed;

    				// radial and tangential acceleration
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).RadialAccel = description.RadialAccel + description.RadialAccelVariance * rand3;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * rand3;

    				(*particle).LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();

    				// color
    				float invLifeTime = 1.0f / (*particle).LifeTime;

    				// Alpha uses start plus a per-second delta, reaching its randomised end value
    				// as LifeTime reaches zero.
    				ColorF startColor = description.StartColor;
    				ColorF endColor = description.EndColor;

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

    				// frame
    				rand3 = (float) random.NextDouble();
    				// The start frame and frame speed each get a symmetric random spread. Frame
    				// may be fractional.
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).Frame = description.StartFrame + description.StartFrameVariance * rand3;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * rand3;
    			}
    }
}
