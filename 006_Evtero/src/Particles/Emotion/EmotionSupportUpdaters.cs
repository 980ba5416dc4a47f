/*
 * Advances and emits particles stored as raw structs in a layer's ParticlesData, for two particle
 * layouts. Update converts frameTime to seconds, steps every live particle with StepParticle and
 * removes expired ones by moving the last particle into the gap. It then lets each emitter context
 * spend its accumulated time on new particles. InitParticle builds each new particle in the first
 * free slot, and StepParticle then advances it by the leftover time before it is counted.
 * LayerUpdater5242880 animates only lifetime, SizeX and frame, while LayerUpdater7848184 also
 * integrates velocity, acceleration, colour, size and rotation.
 */
using System;
using System.Runtime.InteropServices;

using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
	public class LayerUpdater5242880 : LayerUpdater
	{
		/// <summary>
		/// Reports the byte size of Particle5242880, the struct that Update reads ParticlesData as,
		/// so the two must stay the same type.
		/// </summary>
		public override int ParticleSize {
			get { return Marshal.SizeOf (typeof (Particle5242880)); }
		}

		public override unsafe void Update (
			Layer layer,
			Random random,
			Vector2D origin,
			Matrix2D transform,
			float frameTime)
		{
			// frameTime is scaled by 0.001, so a frameTime of 16 becomes 0.016 seconds.
			float timeInSeconds = frameTime * 0.001F;

			fixed (byte *particleBytes = layer.ParticlesData) {
				Particle5242880 *particleArray = (Particle5242880*)particleBytes;

				// Each expired particle is replaced by the last live one, and i steps back so the
				// moved particle is stepped in the same pass. With three particles where the first
				// dies, the third moves into slot 0 and is stepped next. Particle order is not
				// kept.
				for (int i = 0; i < layer.ParticlesCount; ++i) {
					if (!StepParticle (layer.Emitter, &particleArray [i], timeInSeconds)) {
						--layer.ParticlesCount;
						particleArray [i] = particleArray [layer.ParticlesCount];
						--i;
					}
				}

				Emitter emitter = layer.Emitter;
				EmitterContext[] contextArray = layer.EmitterContexts;

				// The emitter's limit is capped at the layer capacity, and the emission loop
				// checks against this limit, so the count never grows past Capacity.
				uint limit = (uint)emitter.ParticleLimit;

				if (limit > layer.Capacity)
					limit = layer.Capacity;

				float emitRate = emitter.EmissionRate;

				// With a zero or negative EmissionRate nothing is emitted, and no context's
				// ElapsedTime advances.
				if (emitRate > 0f) {
					for (int i = 0; i < layer.EmittersCount; ++i) {
						// ElapsedTime keeps counting past Duration, and a Duration of -1 lets the
						// context emit without end.
						float emitterTime = (contextArray [i].ElapsedTime += timeInSeconds);

						if (emitter.Duration != -1f && emitterTime > emitter.Duration)
							continue;

						// EmitCount carries leftover seconds between frames, and EmissionRate is
						// spent as seconds per particle. With a rate of 0.05, a carry of 0.04 plus
						// 0.016 gives 0.056, which emits one particle and keeps 0.006.
						float emitCount = contextArray [i].EmitCount + timeInSeconds;

						while (emitCount >= emitRate && layer.ParticlesCount < limit) {
							emitCount -= emitRate;
							// The new particle is stepped by the leftover time, so it starts as if
							// emitted that long ago. It is counted only if that step leaves it
							// alive; otherwise its slot is overwritten by the next emission.
							InitParticle (random, layer, ref contextArray [i].Position, ref origin, ref transform, &particleArray [(int)layer.ParticlesCount]);

							if (StepParticle (emitter, &particleArray [(int)layer.ParticlesCount], emitCount))
								++layer.ParticlesCount;
						}

						// When the limit stops emission while time is still owed, the backlog is
						// cut to less than one interval, so it does not build up while the layer
						// is full.
						if (emitCount >= emitRate)
							emitCount %= emitRate;

						contextArray [i].EmitCount = emitCount;
					}
				}
			}
		}

		/// <summary>
		/// Ages the particle and, while it lives, grows SizeX and advances Frame linearly. It
		/// returns false once LifeTime drops below zero so that Update removes the particle; a
		/// LifeTime of exactly zero is kept for that step.
		/// </summary>
		protected unsafe bool StepParticle (
			Emitter description,
			Particle5242880 *particle,
			float timeInSeconds)
		{
			(*particle).LifeTime -= timeInSeconds;

			if ((*particle).LifeTime < 0f)
				return false;

			(*particle).SizeX += (*particle).DeltaSizeX * timeInSeconds;

			(*particle).Frame += timeInSeconds * (*particle).FrameSpeed;

			return true;
		}

		/// <summary>
		/// Places the particle at the emitter position plus a random offset of up to
		/// PositionVariance in either direction. The offset is made relative to origin and passed
		/// through the 2×2 part of transform. EmitPosition keeps the context position separately,
		/// and the renderers add it back.
		/// </summary>
		protected unsafe void InitParticle (
			Random random,
			Layer layer,
			ref Vector2D position,
			ref Vector2D origin,
			ref Matrix2D transform,
			Particle5242880 *particle)
		{
			(*particle).EmitPosition.X = position.X;
			(*particle).EmitPosition.Y = position.Y;

			Emitter emitDesc = layer.Emitter;

			float random_0 = (float)random.NextDouble ();
			float variance_x = emitDesc.PositionVariance.X * (random_0 * 2F - 1F);

			float x = (variance_x + emitDesc.EmitterPosition.X - origin.X);

			float random_1 = (float)random.NextDouble ();
			float variance_y = emitDesc.PositionVariance.Y * (random_1 * 2F - 1F);
			float y = (variance_y + emitDesc.EmitterPosition.Y - origin.Y);

			(*particle).Position.X = transform.A * x + transform.B * y;
			(*particle).Position.Y = transform.C * x + transform.D * y;

			(*particle).LifeTime = emitDesc.LifeTime + emitDesc.LifeTimeVariance * (float)random.NextDouble ();
			// LifeTime variance is only ever added, since it is drawn from [0, 1). Each
			// start-to-end range is divided by LifeTime to give a per-second delta, so SizeX going
			// from 10 to 30 over 2 seconds gives a DeltaSizeX of 10.
			float oneOverLifeTime = 1F / (*particle).LifeTime;

			//
			// Size X
			//
			float random_2 = 1F - (float)random.NextDouble () * 2F;
			(*particle).SizeX = emitDesc.StartSize.X + emitDesc.StartSizeVariance.X * random_2;

			float random_3 = 1F - (float)random.NextDouble () * 2F;
			(*particle).DeltaSizeX = (emitDesc.EndSize.X + emitDesc.EndSizeVariance.X * random_3 - (*particle).SizeX) * oneOverLifeTime;

			//Sprite Frame
			float random_7 = 1F - (float)random.NextDouble () * 2F;
			(*particle).Frame = emitDesc.StartFrame + emitDesc.StartFrameVariance * random_7;

			// FrameSpeed is not divided by LifeTime; StepParticle adds it as frames per second.
			float random_8 = 1F - (float)random.NextDouble () * 2F;
			(*particle).FrameSpeed = emitDesc.FrameSpeed + emitDesc.FrameSpeedVariance * random_8;
		}
	}

	public class LayerUpdater7848184 : LayerUpdater
	{
		/// <summary>
		/// Sized from Particle7848008, the record type that every method of this class reads and
		/// writes.
		/// </summary>
		public override int ParticleSize {
			get { return Marshal.SizeOf (typeof (Particle7848008)); }
		}

		public override unsafe void Update (
			Layer layer,
			Random random,
			Vector2D origin,
			Matrix2D transform,
			float frameTime)
		{
			float timeInSeconds = frameTime * 0.001F;

			fixed (byte *particleBytes = layer.ParticlesData) {
				Particle7848008 *particleArray = (Particle7848008*)particleBytes;

				for (int i = 0; i < layer.ParticlesCount; ++i) {
					if (!StepParticle (layer.Emitter, &particleArray [i], timeInSeconds)) {
						--layer.ParticlesCount;
						particleArray [i] = particleArray [layer.ParticlesCount];
						--i;
					}
				}

				Emitter emitter = layer.Emitter;
				EmitterContext[] contextArray = layer.EmitterContexts;

				uint limit = (uint)emitter.ParticleLimit;

				if (limit > layer.Capacity)
					limit = layer.Capacity;

				float emitRate = emitter.EmissionRate;

				if (emitRate > 0f) {
					for (int i = 0; i < layer.EmittersCount; ++i) {
						float emitterTime = (contextArray [i].ElapsedTime += timeInSeconds);

						if (emitter.Duration != -1f && emitterTime > emitter.Duration)
							continue;

						float emitCount = contextArray [i].EmitCount + timeInSeconds;

						while (emitCount >= emitRate && layer.ParticlesCount < limit) {
							emitCount -= emitRate;
							InitParticle (random, layer, ref contextArray [i].Position, ref origin, ref transform, &particleArray [(int)layer.ParticlesCount]);

							if (StepParticle (emitter, &particleArray [(int)layer.ParticlesCount], emitCount))
								++layer.ParticlesCount;
						}

						if (emitCount >= emitRate)
							emitCount %= emitRate;

						contextArray [i].EmitCount = emitCount;
					}
				}
			}
		}

		/// <summary>
		/// Sums the radial, tangential and gravity accelerations into Direction, which then serves
		/// as the velocity that moves Position. Velocity is updated before position within the same
		/// step.
		/// </summary>
		protected unsafe bool StepParticle (
			Emitter description,
			Particle7848008 *particle,
			float timeInSeconds)
		{
			(*particle).LifeTime -= timeInSeconds;

			if ((*particle).LifeTime < 0f)
				return false;

			Vector2D deltaDirection = Vector2D.Zero;

			// Radial and tangential terms need a direction from the local origin, so a particle
			// exactly at (0, 0) gets only gravity and no zero vector is normalized.
			if ((*particle).Position.X != 0f || (*particle).Position.Y != 0f) {
				Vector2D vector;
				Vector2D.Normalize (ref (*particle).Position, out vector);
				// The tangent is (y, -x) of the unit position: a unit position of (1, 0) gives a
				// tangent of (0, -1), and a positive RadialAccel pushes outward along (1, 0).
				Vector2D tangential = new Vector2D (vector.Y, -vector.X);

				vector.X *= (*particle).RadialAccel;
				vector.Y *= (*particle).RadialAccel;
				
				tangential.X *= (*particle).TangentialAccel;
				tangential.Y *= (*particle).TangentialAccel;

				deltaDirection.X = vector.X + tangential.X;
				deltaDirection.Y = vector.Y + tangential.Y;
			}

			deltaDirection.X += description.Gravity.X;
			deltaDirection.Y += description.Gravity.Y;

			(*particle).Direction.X += deltaDirection.X * timeInSeconds;
			(*particle).Direction.Y += deltaDirection.Y * timeInSeconds;

			(*particle).Position.X += ((*particle).Direction.X * timeInSeconds);
			(*particle).Position.Y += ((*particle).Direction.Y * timeInSeconds);
			(*particle).ColorR += (*particle).DeltaColorR * timeInSeconds;
			(*particle).ColorG += (*particle).DeltaColorG * timeInSeconds;
			(*particle).ColorB += (*particle).DeltaColorB * timeInSeconds;
			(*particle).ColorA += (*particle).DeltaColorA * timeInSeconds;
			(*particle).Rotate += (*particle).DeltaRotate * timeInSeconds;
			(*particle).SizeX += (*particle).DeltaSizeX * timeInSeconds;
			(*particle).SizeY += (*particle).DeltaSizeY * timeInSeconds;

			(*particle).Frame += timeInSeconds * (*particle).FrameSpeed;

			return true;
		}

		/// <summary>
		/// Direction starts as the unit vector at Angle degrees, give or take AngleVariance, is
		/// turned by transform and is then multiplied by the speed. It therefore holds a velocity
		/// rather than a unit direction.
		/// </summary>
		protected unsafe void InitParticle (
			Random random,
			Layer layer,
			ref Vector2D position,
			ref Vector2D origin,
			ref Matrix2D transform,
			Particle7848008 *particle)
		{
			(*particle).EmitPosition.X = position.X;
			(*particle).EmitPosition.Y = position.Y;

			Emitter emitDesc = layer.Emitter;

			float random_0 = (float)random.NextDouble ();
			float variance_x = emitDesc.PositionVariance.X * (random_0 * 2F - 1F);

			float x = (variance_x + emitDesc.EmitterPosition.X - origin.X);

			float random_1 = (float)random.NextDouble ();
			float variance_y = emitDesc.PositionVariance.Y * (random_1 * 2F - 1F);
			float y = (variance_y + emitDesc.EmitterPosition.Y - origin.Y);
			
			(*particle).Position.X = transform.A * x + transform.B * y;
			(*particle).Position.Y = transform.C * x + transform.D * y;

			float random_3 = 1F - (float)random.NextDouble () * 2F;

			float angle = MathHelper.ToRadians (emitDesc.Angle + emitDesc.AngleVariance * random_3);
			float angleCos = MathHelper.Cos (angle);
			float angleSin = MathHelper.Sin (angle);

			(*particle).Direction.X = transform.A * angleCos + transform.B * angleSin;
			(*particle).Direction.Y = transform.C * angleCos + transform.D * angleSin;

			float random_4 = 1F - (float)random.NextDouble () * 2F;
			float speed = emitDesc.Speed + emitDesc.SpeedVariance * random_4;

			(*particle).Direction.X *= speed;
			(*particle).Direction.Y *= speed;

			float random_5 = 1F - (float)random.NextDouble () * 2F;
			(*particle).RadialAccel = emitDesc.RadialAccel + emitDesc.RadialAccelVariance * random_5;

			float random_6 = 1F - (float)random.NextDouble () * 2F;
			(*particle).TangentialAccel = emitDesc.TangentialAccel + emitDesc.TangentialAccelVariance * random_6;

			(*particle).LifeTime = emitDesc.LifeTime + emitDesc.LifeTimeVariance * (float)random.NextDouble ();
			// Every delta below divides its start-to-end difference by LifeTime, and colour, size,
			// rotation and frame each draw their own random start and end offsets in (-1, 1].
			float oneOverLifeTime = 1F / (*particle).LifeTime;

			ColorF startColor = emitDesc.StartColor;
			ColorF endColor = emitDesc.EndColor;

			//
			// Color R
			//
			float random_9 = 1F - (float)random.NextDouble () * 2F;
			(*particle).ColorR = startColor.R + emitDesc.StartColorVariance.R * random_9;

			float random_10 = 1F - (float)random.NextDouble () * 2F;
			(*particle).DeltaColorR = (endColor.R + emitDesc.EndColorVariance.R * random_10 - (*particle).ColorR) * oneOverLifeTime;

			//
			// Color G
			//
			float random_11 = 1F - (float)random.NextDouble () * 2F;
			(*particle).ColorG = startColor.G + emitDesc.StartColorVariance.G * random_11;

			float random_12 = 1F - (float)random.NextDouble () * 2F;
			(*particle).DeltaColorG = (endColor.G + emitDesc.EndColorVariance.G * random_12 - (*particle).ColorG) * oneOverLifeTime;

			//
			// Color B
			//
			float random_13 = 1F - (float)random.NextDouble () * 2F;
			(*particle).ColorB = startColor.B + emitDesc.StartColorVariance.B * random_13;

			float random_14 = 1F - (float)random.NextDouble () * 2F;
			(*particle).DeltaColorB = (endColor.B + emitDesc.EndColorVariance.B * random_14 - (*particle).ColorB) * oneOverLifeTime;

			//
			// Color A
			//
			float random_15 = 1F - (float)random.NextDouble () * 2F;
			(*particle).ColorA = startColor.A + emitDesc.StartColorVariance.A * random_15;

			float random_16 = 1F - (float)random.NextDouble () * 2F;
			(*particle).DeltaColorA = (endColor.A + emitDesc.EndColorVariance.A * random_16 - (*particle).ColorA) * oneOverLifeTime;

			//
			// Size X
			//
			float random_17 = 1F - (float)random.NextDouble () * 2F;
			(*particle).SizeX = emitDesc.StartSize.X + emitDesc.StartSizeVariance.X * random_17;

			float random_18 = 1F - (float)random.NextDouble () * 2F;
			(*particle).DeltaSizeX = (emitDesc.EndSize.X + emitDesc.EndSizeVariance.X * random_18 - (*particle).SizeX) * oneOverLifeTime;

			//
			// Size Y
			//
			float random_19 = 1F - (float)random.NextDouble () * 2F;
			(*particle).SizeY = emitDesc.StartSize.Y + emitDesc.StartSizeVariance.Y * random_19;

			float random_20 = 1F - (float)random.NextDouble () * 2F;
			(*particle).DeltaSizeY = (emitDesc.EndSize.Y + emitDesc.EndSizeVariance.Y * random_20 - (*particle).SizeY) * oneOverLifeTime;

			//
			// Rotate
			//
			float random_21 = 1F - (float)random.NextDouble () * 2F;
			(*particle).Rotate = emitDesc.StartRotate + emitDesc.StartRotateVariance * random_21;

			float random_22 = 1F - (float)random.NextDouble () * 2F;
			(*particle).DeltaRotate = (emitDesc.EndRotate + emitDesc.EndRotateVariance * random_22 - (*particle).Rotate) * oneOverLifeTime;

			//
			// Sprite Frame
			//
			float random_23 = 1F - (float)random.NextDouble () * 2F;
			(*particle).Frame = emitDesc.StartFrame + emitDesc.StartFrameVariance * random_23;

			float random_24 = 1F - (float)random.NextDouble () * 2F;
			(*particle).FrameSpeed = emitDesc.FrameSpeed + emitDesc.FrameSpeedVariance * random_24;
		}
	}
}
