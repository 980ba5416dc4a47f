/*
 * Runs the same spawn-and-integrate cycle, but each live particle here owns an emitter in the
 * birth layer. Spawning a particle adds an emitter at its world position, and each frame a
 * surviving particle copies its position into that emitter's context. A particle's death removes
 * its emitter. The code ties birth-layer emitter i to particle i, so the particle array and the
 * birth layer's emitters have to grow, shrink and reorder together. Particles also carry a
 * rotation that moves from a start value to an end value over their lifetime.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
	public class LayerUpdater16252925 : LayerUpdater
	{
		public override int ParticleSize
		{
			get
			{
				// Unmanaged size of one Particle7848008; ParticlesData is cast below to an array
				// of this struct.
				return Marshal.SizeOf(typeof(Particle7848008));
			}
		}

		public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			float timeInSeconds = frameTime * 0.001f;

			// The byte array stays pinned only inside this block, so pParticles must not be kept
			// past it.
			fixed (byte *pParticlesBytes = layer.ParticlesData)
			{
				Particle7848008* pParticles = (Particle7848008*)pParticlesBytes;

				Layer birthLayer = layer.BirthLayer;

				for (int i = 0; i < layer.ParticlesCount; ++i)
				{
					if (!StepParticle(layer.Emitter, &pParticles[i], timeInSeconds))
					{
						// The birth emitter is removed before the swap below. The pairing holds
						// only if RemoveEmitter closes the gap the same way the particle array
						// does, with the last emitter moving into slot i.
						birthLayer.RemoveEmitter(i);

						layer.ParticlesCount--;

						// The last particle moves into slot i, and i is stepped back so that
						// particle is stepped this frame and its emitter context is refreshed from
						// slot i.
						pParticles[i] = pParticles[layer.ParticlesCount];
						i--;
					}
					else
					{
						// A living particle drags its birth-layer emitter along: after the step,
						// the context position is set to the particle's world position, its
						// emitter position plus its offset.
						birthLayer.EmitterContexts[i].Position = pParticles[i].EmitPosition + pParticles[i].Position;
					}
				}

				Emitter description = layer.Emitter;
				EmitterContext[] context = layer.EmitterContexts;
				// A negative limit becomes a large uint here and is then clamped to Capacity. The
				// clamp keeps pParticles[ParticlesCount] inside the buffer.
				uint particleLimit = (uint)description.ParticleLimit;

				if (particleLimit > layer.Capacity)
					particleLimit = layer.Capacity;

				// Init particles with emission rate == 0 and particle limit != 0
				for (int i = 0; i < layer.EmittersCount; ++i)
				{
					// Pending burst particles are created without a step, and each gets its
					// birth-layer emitter at once, added in the same order as the particle slots.
					while (context[i].EmitParticleCount > 0 && layer.ParticlesCount < particleLimit)
					{
						InitParticle(random, layer, ref context[i].Position, ref origin, ref transform, &pParticles[layer.ParticlesCount]);

						// AddEmitter is called before ParticlesCount is raised, so both refer to
						// the same new slot.
						birthLayer.AddEmitter(pParticles[layer.ParticlesCount].EmitPosition + pParticles[layer.ParticlesCount].Position);

						++layer.ParticlesCount;
						--context[i].EmitParticleCount;
					}
				}

				// Emit and update particles
				float emitRate = description.EmissionRate;
				// Timed emission treats EmissionRate as the number of seconds between spawns. A
				// value of zero or less turns it off and leaves only bursts.
				if (emitRate > 0.0f)
				{
					for (int i = 0; i < layer.EmittersCount; ++i)
					{
						context[i].ElapsedTime += timeInSeconds;

						float elapsedTime = context[i].ElapsedTime;
						// A Duration of -1 means no end. Otherwise spawning stops once ElapsedTime
						// exceeds Duration, while ElapsedTime keeps accumulating.
						if (description.Duration == -1.0f || elapsedTime <= description.Duration)
						{
							float emitCounter = context[i].EmitCount + timeInSeconds;

							// Example: carried EmitCount 0.05, interval 0.2 and a 0.5 s frame give
							// 0.55. The loop spawns with 0.35 and 0.15 left and carries 0.15.
							while (emitCounter >= emitRate && layer.ParticlesCount < particleLimit)
							{
								emitCounter -= emitRate;

								// Each new particle is advanced right away by the time remaining
								// after its spawn.
								InitParticle(random, layer, ref context[i].Position, ref origin, ref transform, &pParticles[layer.ParticlesCount]);
								// update
								if (StepParticle(description, &pParticles[layer.ParticlesCount], emitCounter))
								{
									// The birth emitter is added only for a particle that survived
									// its first step. Otherwise the slot is reused and no emitter
									// is created, which keeps both counts equal.
									birthLayer.AddEmitter(pParticles[layer.ParticlesCount].EmitPosition + pParticles[layer.ParticlesCount].Position);

									++layer.ParticlesCount;
								}
							}

							// This is reached only when the particle limit stopped the loop with
							// whole intervals left; the modulo discards them.
							if (emitCounter >= emitRate)
								emitCounter %= emitRate;

							context[i].EmitCount = emitCounter;
						}
					}
				}
			}
		}

		protected unsafe bool StepParticle(Emitter description, Particle7848008 *particle, float timeInSeconds)
		{
			// The slice is charged against LifeTime first. A negative result means death, and no
			// other field changes.
			particle->LifeTime -= timeInSeconds;

			// Calc new position
			if (particle->LifeTime >= 0)
			{
				Vector2D accel = Vector2D.Zero;

				// Gravity
				accel.X = description.Gravity.X;
				accel.Y = description.Gravity.Y;

				// A zero offset has no direction to normalize, so radial and tangential forces are
				// skipped at the emitter position. RadialAccel pushes along the offset and
				// TangentialAccel along (y, -x).
				if (particle->Position.X != 0 || particle->Position.Y != 0)
				{
					Vector2D pos;
					Vector2D.Normalize(ref particle->Position, out pos);
					Vector2D radial = new Vector2D(pos.X, pos.Y);
					Vector2D tangential = new Vector2D(pos.Y, -pos.X);
					radial.X *= particle->RadialAccel;
					radial.Y*= particle->RadialAccel;
					tangential.X *= particle->TangentialAccel;
					tangential.Y *= particle->TangentialAccel;
					accel.X += radial.X + tangential.X;
					accel.Y += radial.Y + tangential.Y;
				}

				// Magnetic point force
				float dx = description.MagneticPoint.X - particle->Position.X;
				float dy = description.MagneticPoint.Y - particle->Position.Y;
				// MagneticForce scales the offset to MagneticPoint, so the pull is proportional to
				// distance, like a spring.
				if (dx != 0 || dy != 0)
				{
					accel.X += dx * description.MagneticForce;
					accel.Y += dy * description.MagneticForce;
				}

				// Update direction
				particle->Direction.X += accel.X * timeInSeconds;
				particle->Direction.Y += accel.Y * timeInSeconds;

				// Viscosity
				float power = MathHelper.Power(description.Viscosity, (int)((timeInSeconds * 1000f)));
				particle->Direction.X *= power;
				particle->Direction.Y *= power;

				// Update position
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;

				// Edge bounce
				if (particle->Position.X < description.LeftEdge)
				{
					particle->Position.X = description.LeftEdge * 2 - particle->Position.X;
					Vector2D.Multiply(ref particle->Direction, description.LeftEdgeBounce, out particle->Direction);
					particle->Direction.X = -particle->Direction.X;
				}
				// Reflection keeps the overshoot: RightEdge 100 and X 104 give X 96. The velocity
				// is scaled by that edge's bounce factor and its component across the edge is
				// flipped. Each of the four edges is tested once per step.
				if (particle->Position.X > description.RightEdge)
				{
					particle->Position.X = description.RightEdge * 2 - particle->Position.X;
					Vector2D.Multiply(ref particle->Direction, description.RightEdgeBounce, out particle->Direction);
					particle->Direction.X = -particle->Direction.X;
				}
				if (particle->Position.Y > description.BottomEdge)
				{
					particle->Position.Y = description.BottomEdge * 2 - particle->Position.Y;
					Vector2D.Multiply(ref particle->Direction, description.BottomEdgeBounce, out particle->Direction);
					particle->Direction.Y = -particle->Direction.Y;
				}
				if (particle->Position.Y < description.TopEdge)
				{
					particle->Position.Y = description.TopEdge * 2 - particle->Position.Y;
					Vector2D.Multiply(ref particle->Direction, description.TopEdgeBounce, out particle->Direction);
					particle->Direction.Y = -particle->Direction.Y;
				}

				//  color
				particle->ColorR += particle->DeltaColorR * timeInSeconds;
				// Color and rotation advance by per-second deltas fixed at birth, reaching their
				// end values as the lifetime reaches zero.
				particle->ColorG += particle->DeltaColorG * timeInSeconds;
				particle->ColorB += particle->DeltaColorB * timeInSeconds;
				particle->ColorA += particle->DeltaColorA * timeInSeconds;

				// rotation
				particle->Rotate += particle->DeltaRotate * timeInSeconds;

				// scale
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				// Size follows the same linear per-second rule on each axis.
				particle->SizeY += particle->DeltaSizeY * timeInSeconds;

				//  animation
				particle->Frame += timeInSeconds * particle->FrameSpeed;

				return true;
			}

			return false;
		}

		unsafe protected void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle7848008 *particle)
		{
			// The birth context position is stored apart from the offset. The world position is
			// the sum of both, which is what the birth-layer emitters receive.
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;

			Emitter description = layer.Emitter;

			// Position
			float rndBase = (float)random.NextDouble();
			// These two draws set the spawn jitter and also the color-mask column and row, linking
			// the spawn spot to the mask color.
			float radius = description.PositionVariance.X * (rndBase * 2f - 1f) + description.EmitterPosition.X - origin.X;

			float rndHeight = (float)random.NextDouble();
			float height = description.PositionVariance.Y * (rndHeight * 2f - 1f) + description.EmitterPosition.Y - origin.Y;

			// Only the linear part of transform (A, B, C, D) is applied, both to the offset and to
			// the direction.
			particle->Position.X = transform.A * radius + transform.B * height;
			particle->Position.Y = transform.C * radius + transform.D * height;

			// Direction
			float rnd = 1f - (float)random.NextDouble() * 2f;
			// Angles are in degrees, and rnd in (-1, 1] spreads them evenly around Angle.
			float directionRadians = MathHelper.ToRadians(description.Angle + description.AngleVariance * rnd);
			float directionX = MathHelper.Cos(directionRadians);
			float directionY = MathHelper.Sin(directionRadians);

			particle->Direction.X = transform.A * directionX + transform.B * directionY;
			particle->Direction.Y = transform.C * directionX + transform.D * directionY;

			rnd = 1f - (float)random.NextDouble() * 2f;
			float speed = description.Speed + description.SpeedVariance * rnd;

			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;

			// Other stuff
			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->RadialAccel =  description.RadialAccel + description.RadialAccelVariance * rnd;

			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->TangentialAccel =  description.TangentialAccel + description.TangentialAccelVariance * rnd;

			// Lifetime can only grow, by up to LifeTimeVariance. Its inverse turns each
			// start-to-end difference below into a per-second rate.
			particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
			float inverseLifeTime = 1.0f / particle->LifeTime;

			// Color
			ColorF startColor = description.StartColor;
			ColorF endColor = description.EndColor;

			// Example: rndHeight 0.25 with a 33-row mask gives row 8. The pixel index is the
			// column plus the row times the width.
			int maskX = (int)(rndBase * (layer.ColorMaskWidth - 1));
			int maskY = (int)(rndHeight * (layer.ColorMaskHeight - 1));

			uint* colorPtr = (uint *)(void *)(IntPtr)layer.ColorMask;
			colorPtr += maskX + maskY * layer.ColorMaskWidth;

			// The mask pixel, read as a 32-bit value, tints both the start and the end color
			// channel by channel before variance is added.
			ColorF maskColor = new ColorF(new Color(*colorPtr));
			startColor.R *= maskColor.R;
			startColor.G *= maskColor.G;
			startColor.B *= maskColor.B;
			startColor.A *= maskColor.A;

			endColor.R *= maskColor.R;
			endColor.G *= maskColor.G;
			endColor.B *= maskColor.B;
			endColor.A *= maskColor.A;

			float startR = startColor.R;
			float startG = startColor.G;
			float startB = startColor.B;
			float startA = startColor.A;

			float endR = endColor.R;
			float endG = endColor.G;
			float endB = endColor.B;
			float endA = endColor.A;

			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->ColorR = startR + description.StartColorVariance.R * rnd;
			rnd = 1f - (float)random.NextDouble() * 2f;
			// Example, ignoring variance: start red 0.8, end red 0.2 and a lifetime of 3 s give
			// DeltaColorR -0.2 per second.
			particle->DeltaColorR = (endR + description.EndColorVariance.R * rnd - particle->ColorR) * inverseLifeTime;

			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->ColorG = startG + description.StartColorVariance.G * rnd;
			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->DeltaColorG = (endG + description.EndColorVariance.G * rnd - particle->ColorG) * inverseLifeTime;

			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->ColorB = startB + description.StartColorVariance.B * rnd;
			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->DeltaColorB = (endB + description.EndColorVariance.B * rnd - particle->ColorB) * inverseLifeTime;

			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->ColorA = startA + description.StartColorVariance.A * rnd;
			rnd = 1f - (float)random.NextDouble() * 2f;						 
			particle->DeltaColorA = (endA + description.EndColorVariance.A * rnd - particle->ColorA) * inverseLifeTime;

			// Size
			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * rnd;
			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * rnd - particle->SizeX) * inverseLifeTime;


			// Size
			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->SizeY = description.StartSize.Y + description.StartSizeVariance.Y * rnd;
			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->DeltaSizeY = (description.EndSize.Y + description.EndSizeVariance.Y * rnd - particle->SizeY) * inverseLifeTime;

			// Rotation
			rnd = 1f - (float)random.NextDouble() * 2f;
			// StartRotate and EndRotate are used as given; no degree conversion happens here.
			particle->Rotate = description.StartRotate + description.StartRotateVariance * rnd;
			rnd = 1f - (float)random.NextDouble() * 2f;
			// DeltaRotate is (end - start) / lifetime, like the color and size deltas.
			particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * rnd - particle->Rotate) * inverseLifeTime;

			// Frame
			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->Frame = description.StartFrame + description.StartFrameVariance * rnd;

			rnd = 1f - (float)random.NextDouble() * 2f;
			// The random draws run in a fixed order, so adding or moving one changes every later
			// value produced from the same Random.
			particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * rnd;
		}
	}
}
