namespace Evtero.Particles.Emotion
{
	using System;
	using System.Runtime.InteropServices;
	using Evtero.Utils;

	public class LayerUpdater16252927 : LayerUpdater
	{
		public override int ParticleSize
		{
			get { return Marshal.SizeOf(typeof(Particle7848008)); }
		}

		public override unsafe void Update(Layer layer,
			Random random,
			Vector2D origin,
			Matrix2D transform,
			float frameTime)
		{
			var delta = frameTime * 0.001f;

			fixed (byte* particleBase = layer.ParticlesData)
			{
				var particles = (Particle7848008*)particleBase;

				var birthLayer = layer.BirthLayer;
				var deathLayer = layer.DeathLayer;

				// step existing particles
				for (var i = 0; i < layer.ParticlesCount; i++)
				{
					if (StepParticle(layer.Emitter, &particles[i], delta))
					{
						birthLayer.EmitterContexts[i].Position = particles[i].EmitPosition + particles[i].Position;

						continue;
					}

					birthLayer.RemoveEmitter(i);
					deathLayer.AddEmitter(particles[i].EmitPosition + particles[i].Position);

					layer.ParticlesCount--;
					particles[i] = particles[layer.ParticlesCount];
					i--;
				}

				// emit new particles
				var description = layer.Emitter;
				var emitters = layer.EmitterContexts;
				var limit = (uint)description.ParticleLimit;
				if (limit > layer.Capacity) limit = layer.Capacity;

				for (var i = 0; i < layer.EmittersCount; i++)
				{
					while (emitters[i].EmitParticleCount > 0 && layer.ParticlesCount < limit)
					{
						InitParticle(
							random,
							layer,
							ref emitters[i].Position,
							ref origin,
							ref transform,
							&particles[layer.ParticlesCount]);

						birthLayer.AddEmitter(particles[layer.ParticlesCount].EmitPosition + particles[layer.ParticlesCount].Position);

						layer.ParticlesCount++;

						emitters[i].EmitParticleCount--;
					}
				}

				var emitFrequency = description.EmissionRate;
				if (emitFrequency > 0.0f)
				{
					for (var i = 0; i < layer.EmittersCount; i++)
					{
						// update duration
						var elapsedTime = (emitters[i].ElapsedTime += delta);
						if ((description.Duration != -1.0f) && (elapsedTime > description.Duration))
							continue;

						var emitCount = emitters[i].EmitCount + delta;
						while ((emitCount >= emitFrequency) && (layer.ParticlesCount < limit))
						{
							emitCount -= emitFrequency;
							InitParticle(
								random,
								layer,
								ref emitters[i].Position,
								ref origin,
								ref transform,
								&particles[layer.ParticlesCount]);

							if (StepParticle(description, &particles[layer.ParticlesCount], emitCount))
							{
								birthLayer.AddEmitter(particles[layer.ParticlesCount].EmitPosition + particles[layer.ParticlesCount].Position);

								layer.ParticlesCount++;
							}
						}

						if (emitCount >= emitFrequency)
							emitCount %= emitFrequency;

						emitters[i].EmitCount = emitCount;
					}
				}
			}
		}

		protected unsafe bool StepParticle(Emitter description, Particle7848008* particle, float timeInSeconds)
		{
			particle->LifeTime -= timeInSeconds;
			if (particle->LifeTime >= 0.0f)
			{
				var particleAccel = Vector2D.Zero;

				if ((particle->Position.X != 0.0f) || (particle->Position.Y != 0.0f))
				{
					Vector2D normal;
					Vector2D.Normalize(ref particle->Position, out normal);
					var tangent = new Vector2D(normal.Y, -normal.X);
					normal.X *= particle->RadialAccel;
					normal.Y *= particle->RadialAccel;
					tangent.X *= particle->TangentialAccel;
					tangent.Y *= particle->TangentialAccel;
					particleAccel.X = normal.X + tangent.X;
					particleAccel.Y = normal.Y + tangent.Y;
				}

				particleAccel.X += description.Gravity.X;
				particleAccel.Y += description.Gravity.Y;

				var magnethicX = description.MagneticPoint.X - particle->Position.X;
				var magnethicY = description.MagneticPoint.Y - particle->Position.Y;
				if ((magnethicX != 0.0f) || (magnethicY != 0.0f))
				{
					particleAccel.X += magnethicX * description.MagneticForce;
					particleAccel.Y += magnethicY * description.MagneticForce;
				}

				particle->Direction.X += particleAccel.X * timeInSeconds;
				particle->Direction.Y += particleAccel.Y * timeInSeconds;

				var viscosity = MathHelper.Power(description.Viscosity, (int)(timeInSeconds * 1000.0f));
				particle->Direction.X *= viscosity;
				particle->Direction.Y *= viscosity;

				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;

				if (particle->Position.X < description.LeftEdge)
				{
					particle->Position.X = description.LeftEdge * 2.0f - particle->Position.X;
					Vector2D.Multiply(ref particle->Direction, description.LeftEdgeBounce, out particle->Direction);
					particle->Direction.X = -particle->Direction.X;
				}

				if (particle->Position.X > description.RightEdge)
				{
					particle->Position.X = description.RightEdge * 2.0f - particle->Position.X;
					Vector2D.Multiply(ref particle->Direction, description.RightEdgeBounce, out particle->Direction);
					particle->Direction.X = -particle->Direction.X;
				}

				if (particle->Position.Y > description.BottomEdge)
				{
					particle->Position.Y = description.BottomEdge * 2.0f - particle->Position.Y;
					Vector2D.Multiply(ref particle->Direction, description.BottomEdgeBounce, out particle->Direction);
					particle->Direction.Y = -particle->Direction.Y;
				}

				if (particle->Position.Y < description.TopEdge)
				{
					particle->Position.Y = description.TopEdge * 2.0f - particle->Position.Y;
					Vector2D.Multiply(ref particle->Direction, description.TopEdgeBounce, out particle->Direction);
					particle->Direction.Y = -particle->Direction.Y;
				}

				particle->ColorR += particle->DeltaColorR * timeInSeconds;
				particle->ColorG += particle->DeltaColorG * timeInSeconds;
				particle->ColorB += particle->DeltaColorB * timeInSeconds;
				particle->ColorA += particle->DeltaColorA * timeInSeconds;
				particle->Rotate += particle->DeltaRotate * timeInSeconds;
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;
				particle->SizeY += particle->DeltaSizeY * timeInSeconds;
				particle->Frame += timeInSeconds * particle->FrameSpeed;

				return true;
			}

			return false;
		}

		protected unsafe void InitParticle(
			Random random,
			Layer layer,
			ref Vector2D position,
			ref Vector2D origin,
			ref Matrix2D transform,
			Particle7848008* particle)
		{
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;

			var description = layer.Emitter;

			var positionRandomX = (float)random.NextDouble();
			var positionVariance = 2.0f * positionRandomX - 1.0f;
			var positionX = description.EmitterPosition.X + (description.PositionVariance.X * positionVariance) - origin.X;
			var positionRandomY = (float)random.NextDouble();
			positionVariance = 2.0f * positionRandomY - 1.0f;
			var positionY = description.EmitterPosition.Y + (description.PositionVariance.Y * positionVariance) - origin.Y;
			particle->Position.X = transform.A * positionX + transform.B * positionY;
			particle->Position.Y = transform.C * positionX + transform.D * positionY;

			var angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			var angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * angleVariance);
			var angleX = MathHelper.Cos(angle);
			var angleY = MathHelper.Sin(angle);
			particle->Direction.X = transform.A * angleX + transform.B * angleY;
			particle->Direction.Y = transform.C * angleX + transform.D * angleY;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			var speed = description.Speed + description.SpeedVariance * angleVariance;

			particle->Direction.X *= speed;
			particle->Direction.Y *= speed;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * angleVariance;

			particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();

			var countDown = 1.0f / particle->LifeTime;

			var startColor = description.StartColor;
			var endColor = description.EndColor;

			var colorMaskX = (int)(positionRandomX * (layer.ColorMaskWidth - 1));
			var colorMaskY = (int)(positionRandomY * (layer.ColorMaskHeight - 1));
			var colorMask = (uint*)((IntPtr)layer.ColorMask).ToPointer();
			colorMask += colorMaskX + (colorMaskY * layer.ColorMaskWidth);
			var colorMultiplier = new ColorF(new Color(*colorMask));
			startColor.R *= colorMultiplier.R;
			startColor.G *= colorMultiplier.G;
			startColor.B *= colorMultiplier.B;
			startColor.A *= colorMultiplier.A;
			endColor.R *= colorMultiplier.R;
			endColor.G *= colorMultiplier.G;
			endColor.B *= colorMultiplier.B;
			endColor.A *= colorMultiplier.A;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->ColorR = startColor.R + description.StartColorVariance.R * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaColorR = (endColor.R + description.EndColorVariance.R * angleVariance - particle->ColorR) * countDown;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->ColorG = startColor.G + description.StartColorVariance.G * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaColorG = (endColor.G + description.EndColorVariance.G * angleVariance - particle->ColorG) * countDown;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->ColorB = startColor.B + description.StartColorVariance.B * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaColorB = (endColor.B + description.EndColorVariance.B * angleVariance - particle->ColorB) * countDown;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->ColorA = startColor.A + description.StartColorVariance.A * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * angleVariance - particle->ColorA) * countDown;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * angleVariance - particle->SizeX) * countDown;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->SizeY = description.StartSize.Y + description.StartSizeVariance.Y * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaSizeY = (description.EndSize.Y + description.EndSizeVariance.Y * angleVariance - particle->SizeY) * countDown;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->Rotate = description.StartRotate + description.StartRotateVariance * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * angleVariance - particle->Rotate) * countDown;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->Frame = description.StartFrame + description.StartFrameVariance * angleVariance;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * angleVariance;
		}
	}
}
