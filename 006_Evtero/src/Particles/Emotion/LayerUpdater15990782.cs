/*
 * Advances one particle layer by one frame. The frame time in milliseconds becomes seconds, and
 * each live particle is integrated in place inside the layer's raw byte buffer. A particle whose
 * lifetime runs out is removed and handed to the death layer as a new emitter at its world
 * position. Emitter contexts then spawn new particles, first from a pending burst count and then
 * at a fixed interval, never past the smaller of the emitter's particle limit and the layer's
 * capacity. InitParticle builds a particle from the shared Emitter description and the layer's
 * color mask, and StepParticle moves it by a time slice and reports whether it is still alive.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
	public class LayerUpdater15990782 : LayerUpdater
	{
		public override int ParticleSize
		{
			get
			{
				// Unmanaged byte size of one particle record; Update reads layer.ParticlesData as
				// a packed array of this struct.
				return Marshal.SizeOf(typeof(Particle7585864));
			}
		}

		public unsafe override void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
		{
			float timeInSeconds = frameTime * 0.001f;

			// Pinning keeps the garbage collector from moving the byte array while raw pointers
			// into it are in use, so no pointer may be kept past this block.
			fixed (byte *pParticlesBytes = layer.ParticlesData)
			{
				Particle7585864* pParticles = (Particle7585864*)pParticlesBytes;

				Layer deathLayer = layer.DeathLayer;

				for (int i = 0; i < layer.ParticlesCount; ++i)
				{
					if (!StepParticle(layer.Emitter, &pParticles[i], timeInSeconds))
					{
						// The death emitter is placed at the particle's world position, its birth
						// emitter position plus its own offset.
						deathLayer.AddEmitter(pParticles[i].EmitPosition + pParticles[i].Position);

						layer.ParticlesCount--;

						// Swap-remove: the last live particle fills the freed slot, and i is
						// stepped back so that moved particle is also stepped this frame. The
						// order of live particles is not kept.
						pParticles[i] = pParticles[layer.ParticlesCount];
						i--;
					}
				}

				Emitter description = layer.Emitter;
				EmitterContext[] context = layer.EmitterContexts;
				uint particleLimit = (uint)description.ParticleLimit;

				// Clamping keeps every write to pParticles[ParticlesCount] inside the buffer,
				// whatever limit the emitter asks for.
				if (particleLimit > layer.Capacity)
					particleLimit = layer.Capacity;

				// Init particles with emission rate == 0 and particle limit != 0
				for (int i = 0; i < layer.EmittersCount; ++i)
				{
					// Burst particles are placed but not stepped this frame, so they start at
					// exactly their initial state.
					while (context[i].EmitParticleCount > 0 && layer.ParticlesCount < particleLimit)
					{
						InitParticle(random, layer, ref context[i].Position, ref origin, ref transform, &pParticles[layer.ParticlesCount]);

						++layer.ParticlesCount;
						--context[i].EmitParticleCount;
					}
				}

				// Emit and update particles
				float emitRate = description.EmissionRate;
				// EmissionRate acts as the number of seconds between spawns, not particles per
				// second: one particle is born each time the accumulated time reaches it. A value
				// of zero or less turns timed emission off.
				if (emitRate > 0.0f)
				{
					for (int i = 0; i < layer.EmittersCount; ++i)
					{
						context[i].ElapsedTime += timeInSeconds;

						float elapsedTime = context[i].ElapsedTime;
						// A Duration of -1 means the emitter never stops. Otherwise spawning ends
						// once the context's elapsed time passes Duration, while ElapsedTime keeps
						// growing.
						if (description.Duration == -1.0f || elapsedTime <= description.Duration)
						{
							float emitCounter = context[i].EmitCount + timeInSeconds;

							// Example: EmitCount 0.02, emitRate 0.1 and a 0.25 s frame give 0.27.
							// The loop spawns with 0.17 and then 0.07 left over, and carries 0.07
							// to the next frame.
							while (emitCounter >= emitRate && layer.ParticlesCount < particleLimit)
							{
								emitCounter -= emitRate;

								// Each new particle is stepped by the time left after its spawn,
								// so earlier spawns in a frame are older. If that first step
								// already ends its life, ParticlesCount is not raised and the next
								// spawn overwrites the slot.
								InitParticle(random, layer, ref context[i].Position, ref origin, ref transform, &pParticles[layer.ParticlesCount]);
								// update
								if (StepParticle(description, &pParticles[layer.ParticlesCount], emitCounter))
								{
									++layer.ParticlesCount;
								}
							}

							// This is reached only when the particle limit cut the loop short. The
							// modulo drops the whole intervals still held, so no backlog is
							// spawned at once later.
							if (emitCounter >= emitRate)
								emitCounter %= emitRate;

							// Leftover time is kept per emitter context for its next frame.
							context[i].EmitCount = emitCounter;
						}
					}
				}
			}
		}

		protected unsafe bool StepParticle(Emitter description, Particle7585864 *particle, float timeInSeconds)
		{
			// Lifetime is counted down first, so a particle whose remaining life is shorter than
			// the step dies without being moved.
			particle->LifeTime -= timeInSeconds;

			// Calc new position
			if (particle->LifeTime >= 0)
			{
				Vector2D accel = Vector2D.Zero;

				// Gravity
				accel.X = description.Gravity.X;
				accel.Y = description.Gravity.Y;

				// Radial and tangential acceleration follow the direction of the offset from the
				// particle's emitter position. At exactly that position there is no direction, so
				// both are skipped. The tangential direction is the radial one turned a quarter,
				// (y, -x).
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
				// The pull grows linearly with the distance to MagneticPoint and is scaled by
				// MagneticForce.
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
					// A crossed edge reflects the position back across it, e.g. LeftEdge 0 and X
					// -3 give X 3. The velocity is then scaled by that edge's bounce factor and
					// its component across the edge is reversed. Y grows toward BottomEdge, so
					// TopEdge is the lower bound.
					particle->Position.X = description.LeftEdge * 2 - particle->Position.X;
					Vector2D.Multiply(ref particle->Direction, description.LeftEdgeBounce, out particle->Direction);
					particle->Direction.X = -particle->Direction.X;
				}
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
				// Color, size and frame change at per-second rates set in InitParticle, so each
				// reaches its end value as the lifetime reaches zero.
				particle->ColorG += particle->DeltaColorG * timeInSeconds;
				particle->ColorB += particle->DeltaColorB * timeInSeconds;
				particle->ColorA += particle->DeltaColorA * timeInSeconds;

				// scale
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				particle->SizeY += particle->DeltaSizeY * timeInSeconds;

				//  animation
				particle->Frame += timeInSeconds * particle->FrameSpeed;

				return true;
			}

			// On false the caller removes the particle; only LifeTime has been changed.
			return false;
		}

		unsafe protected void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle7585864 *particle)
		{
			// EmitPosition keeps the emitter context position at birth; Position below is an
			// offset from it.
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;

			Emitter description = layer.Emitter;

			// Position
			float rndBase = (float)random.NextDouble();
			// The offset is EmitterPosition minus origin plus a uniform jitter of up to
			// ±PositionVariance on each axis. It is then turned by the 2×2 part of transform, with
			// no translation. rndBase and rndHeight are reused below to pick the color-mask pixel,
			// so a particle's spot in the spawn rectangle matches its mask color.
			float radius = description.PositionVariance.X * (rndBase * 2f - 1f) + description.EmitterPosition.X - origin.X;

			float rndHeight = (float)random.NextDouble();
			float height = description.PositionVariance.Y * (rndHeight * 2f - 1f) + description.EmitterPosition.Y - origin.Y;

			particle->Position.X = transform.A * radius + transform.B * height;
			particle->Position.Y = transform.C * radius + transform.D * height;

			// Direction
			float rnd = 1f - (float)random.NextDouble() * 2f;
			// rnd = 1 - 2·NextDouble lies in (-1, 1] and gives every symmetric variance below.
			// Angle and AngleVariance are in degrees, and the unit direction is transformed first
			// and then scaled by speed.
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

			// Lifetime variance only lengthens life, because this draw lies in [0, 1).
			particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
			// Every delta is (end - start) / lifetime, e.g. alpha from 1 to 0 over 2 s gives -0.5
			// per second.
			float inverseLifeTime = 1.0f / particle->LifeTime;

			// Color
			ColorF startColor = description.StartColor;
			ColorF endColor = description.EndColor;

			// Example: rndBase 0.5 with a 65-pixel-wide mask gives column 32, because the cast
			// truncates.
			int maskX = (int)(rndBase * (layer.ColorMaskWidth - 1));
			int maskY = (int)(rndHeight * (layer.ColorMaskHeight - 1));

			// The mask is read as row-major 32-bit pixels. The picked pixel goes through Color to
			// ColorF and is multiplied into both the start and the end color.
			uint* colorPtr = (uint *)(void *)(IntPtr)layer.ColorMask;
			colorPtr += maskX + maskY * layer.ColorMaskWidth;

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
			// Each channel draws two values: a start jitter from StartColorVariance and an end
			// jitter from EndColorVariance.
			particle->ColorR = startR + description.StartColorVariance.R * rnd;
			rnd = 1f - (float)random.NextDouble() * 2f;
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

			// Frame
			rnd = 1f - (float)random.NextDouble() * 2f;
			// The random draws run in a fixed order, so adding or moving one changes every later
			// value produced from the same Random.
			particle->Frame = description.StartFrame + description.StartFrameVariance * rnd;

			rnd = 1f - (float)random.NextDouble() * 2f;
			particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * rnd;
		}
	}
}
