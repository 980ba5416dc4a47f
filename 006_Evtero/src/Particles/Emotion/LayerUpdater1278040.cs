using System;
using Evtero;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
    /// <summary>
    /// Particle updater.
    /// </summary>
    public class LayerUpdater1278040 : LayerUpdater
    {
    			/// <summary>
    			/// Size of a particle.
    			/// </summary>
    			public override int ParticleSize {
    				// Byte size of one Particle1278024 record, used to size the layer's raw byte
    				// buffer that Update reinterprets as an array of records.
    				get { return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Particle1278024)); }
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
    					// The layer's byte buffer is read as packed Particle1278024 records. It
    					// must have been sized with ParticleSize, or indexing runs past the
    					// buffer.
    					Particle1278024* particles = (Particle1278024*) dataptr;

    					// Dead particles are removed by swap-with-last, so the live records stay
    					// packed in the range 0 to ParticlesCount-1 and order is not kept.
    					for(int i = 0; i < layer.ParticlesCount; i++) {
    						// A false result means LifeTime went below zero this frame, so the
    						// particle is dropped before it is drawn.
    						if(!StepParticle(layer.Emitter, &particles[i], deltaTime)) {
    							layer.ParticlesCount--;
    							particles[i] = particles[layer.ParticlesCount];
    							// The last record was just moved into slot i, so i is stepped back
    							// to update that moved particle in the same pass. Without it the
    							// moved particle would skip a frame.
    							i--;
    						}
    					}

    					// create particles
    					Emitter description = layer.Emitter;
    					// Each emitter context keeps its own elapsed time, leftover emit time and
    					// position, so several emitters share one particle buffer and one limit.
    					EmitterContext[] emitters = layer.EmitterContexts;

    					// The limit is capped to the buffer capacity so emission never writes past
    					// the fixed array. A negative ParticleLimit becomes a very large uint
    					// here, so the capacity bound then governs.
    					uint maxParticles = (uint) layer.Emitter.ParticleLimit;
    					if(maxParticles > layer.Capacity) maxParticles = layer.Capacity;

    					// get emission rate
    					float emissionRate = description.EmissionRate;

    					// EmissionRate is the time in seconds between two particles. At zero or
    					// below no emission happens, which also keeps the loop below from spinning
    					// forever.
    					if(emissionRate > 0.0f) {
    						for(int i = 0; i < layer.EmittersCount; i++) {
    							// step emitter time
    							float elapsedTime = (emitters[i].ElapsedTime += deltaTime);

    							// continue emission as necessary
    							if(description.Duration == -1.0f || elapsedTime <= description.Duration) {
    								// Time carried over from earlier frames plus this frame. For
    								// example, 0.005 s carried + 0.016 s = 0.021 s.
    								float emitCount = emitters[i].EmitCount + deltaTime;

    								// With a rate of 0.01 s and 0.021 s pending, two particles are
    								// emitted and 0.001 s is left. Emission also stops once the
    								// limit is reached.
    								while(emitCount >= emissionRate && layer.ParticlesCount < maxParticles) {
    									emitCount -= emissionRate;

    									// The new particle is written into the first free slot. It
    									// only counts as live once the count is raised below.
    									InitParticle(random, layer, ref emitters[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);

    									// The new particle is advanced by the time left after its
    									// slot, so particles from one frame are spread out as if
    									// emitted evenly. If it would already be dead, the slot is
    									// reused.
    									if(StepParticle(description, &particles[layer.ParticlesCount], emitCount))
    										layer.ParticlesCount++;
    								}

    								// When the limit stops emission, the backlog is cut to less
    								// than one interval, so a later free slot does not release a
    								// burst.
    								while(emitCount >= emissionRate)
    									emitCount %= emissionRate;

    								// The leftover fraction is kept for the next frame, so rates
    								// finer than the frame time still average out right.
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
    			protected unsafe bool StepParticle(Emitter description, Particle1278024* particle, float timeInSeconds) {
    				(*particle).LifeTime -= timeInSeconds;

    				// Zero lifetime left still counts as alive. Only a negative value ends the
    				// particle.
    				if((*particle).LifeTime >= 0.0f) {
    					// Acceleration starts at zero each step. Only the radial and tangential
    					// pull below is added; no gravity is applied in this updater.
    					Vector2D accel = Vector2D.Zero;

    					// extended data
    					if((*particle).Position.X != 0.0f || (*particle).Position.Y != 0.0f) {
    					// Position is relative to the layer origin, so the pull acts toward or
    					// away from the layer centre. At exactly the origin the direction is
    					// undefined, so no pull is applied there.
    					Vector2D normPos;
    					Vector2D.Normalize(ref (*particle).Position, out normPos);

    					// The unit position vector turned 90 degrees, giving the tangent. For
    					// example, (1,0) becomes (0,-1).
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

    					(*particle).ColorG += (*particle).DeltaColorG * timeInSeconds;
    					(*particle).ColorB += (*particle).DeltaColorB * timeInSeconds;
    					(*particle).ColorA += (*particle).DeltaColorA * timeInSeconds;

    					(*particle).SizeX += (*particle).DeltaSizeX * timeInSeconds;

    					// The velocity is updated before the position (semi-implicit Euler), so
    					// the acceleration already affects movement this step.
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
    			protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1278024* particle) {
    				(*particle).EmitPosition.X = position.X;
    				(*particle).EmitPosition.Y = position.Y;

    				// All per-particle values come from this one emitter description. The emitter
    				// context supplies only the emit position.
    				Emitter description = layer.Emitter;

    				// position
    				float rand1, rand2, rand3;
    				// The value is mapped from [0,1) to [-1,1) and scaled, so the spread is
    				// symmetric around EmitterPosition. For example, 0.75 with a variance of 10
    				// gives +5.
    				rand1 = (float) random.NextDouble();
    				rand1 = description.PositionVariance.X * (rand1 * 2.0f - 1.0f);
    				// Taken relative to the layer origin, then passed through the layer matrix, so
    				// scale and rotation pivot on the origin.
    				float posx = rand1 + description.EmitterPosition.X - origin.X;
    				rand2 = (float) random.NextDouble();
    				rand2 = description.PositionVariance.Y * (rand2 * 2.0f - 1.0f);
    				float posy = rand2 + description.EmitterPosition.Y - origin.Y;
    				(*particle).Position.X = transform.A * posx + transform.B * posy;
    				(*particle).Position.Y = transform.C * posx + transform.D * posy;

    				// direction
    				rand3 = (float) random.NextDouble();
    				// This form maps to (-1,1], the opposite sign convention of the position
    				// spread above. Both ranges are symmetric.
    				rand3 = 1.0f - rand3 * 2.0f;
    				// Angle and AngleVariance are in degrees and are converted to radians here.
    				float particleAngle = MathHelper.ToRadians(description.Angle + (description.AngleVariance * rand3));
    				float cosVal = MathHelper.Cos(particleAngle),
    					  sinVal = MathHelper.Sin(particleAngle);
    				(*particle).Direction.X = transform.A * cosVal + transform.B * sinVal;
    				(*particle).Direction.Y = transform.C * cosVal + transform.D * sinVal;

    				// radial and tangential acceleration
    				rand3 = (float) random.NextDouble();
    				// Each value draws a new random number, so radial and tangential spread vary
    				// independently.
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).RadialAccel = description.RadialAccel + description.RadialAccelVariance * rand3;
    				rand3 = (float) random.NextDouble();
    				rand3 = 1.0f - rand3 * 2.0f;
    				(*particle).TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * rand3;

    				(*particle).LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();

    				// color
    				float invLifeTime = 1.0f / (*particle).LifeTime;

    				// Colour is kept as a start value plus a per-second delta, so the end colour
    				// is reached exactly when LifeTime runs out.
    				ColorF startColor = description.StartColor;
    				ColorF endColor = description.EndColor;

    				// For example, G going from 1.0 to 0.2 over 2 s gives a delta of -0.4 per
    				// second.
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
