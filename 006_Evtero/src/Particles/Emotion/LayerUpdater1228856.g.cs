namespace Evtero.Particles.Emotion
{
	using System;
	using System.Runtime.InteropServices;
	using Evtero.Utils;

	public class LayerUpdater1228856 : LayerUpdater
	{
		public override int ParticleSize
		{
			get { return Marshal.SizeOf(typeof(Particle1228808)); }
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
				var particles = (Particle1228808*)particleBase;

				// step existing particles
				for (var i = 0; i < layer.ParticlesCount; i++)
				{
					if (StepParticle(layer.Emitter, &particles[i], delta))
						continue;

					layer.ParticlesCount--;
					particles[i] = particles[layer.ParticlesCount];
					i--;
				}

				// emit new particles
				var description = layer.Emitter;
				var emitters = layer.EmitterContexts;
				var limit = (uint)description.ParticleLimit;
				if (limit > layer.Capacity) limit = layer.Capacity;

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
								layer.ParticlesCount++;
						}

						if (emitCount >= emitFrequency)
							emitCount %= emitFrequency;

						emitters[i].EmitCount = emitCount;
					}
				}
			}
		}

		protected unsafe bool StepParticle(Emitter description, Particle1228808* particle, float timeInSeconds)
		{
			particle->LifeTime -= timeInSeconds;
			if (particle->LifeTime >= 0.0f)
			{
				var particleAccel = Vector2D.Zero;

				particle->Direction.X += particleAccel.X * timeInSeconds;
				particle->Direction.Y += particleAccel.Y * timeInSeconds;
				particle->Position.X += particle->Direction.X * timeInSeconds;
				particle->Position.Y += particle->Direction.Y * timeInSeconds;
				particle->ColorR += particle->DeltaColorR * timeInSeconds;
				particle->ColorG += particle->DeltaColorG * timeInSeconds;
				particle->ColorA += particle->DeltaColorA * timeInSeconds;
				particle->SizeX += particle->DeltaSizeX * timeInSeconds;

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
			Particle1228808* particle)
		{
			particle->EmitPosition.X = position.X;
			particle->EmitPosition.Y = position.Y;

			var description = layer.Emitter;

			var positionVariance = 2.0f * (float)random.NextDouble() - 1.0f;
			var positionX = description.EmitterPosition.X + (description.PositionVariance.X * positionVariance) - origin.X;
			positionVariance = 2.0f * (float)random.NextDouble() - 1.0f;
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

			particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();

			var countDown = 1.0f / particle->LifeTime;

			var startColor = description.StartColor;
			var endColor = description.EndColor;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->ColorR = startColor.R + description.StartColorVariance.R * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaColorR = (endColor.R + description.EndColorVariance.R * angleVariance - particle->ColorR) * countDown;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->ColorG = startColor.G + description.StartColorVariance.G * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaColorG = (endColor.G + description.EndColorVariance.G * angleVariance - particle->ColorG) * countDown;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->ColorA = startColor.A + description.StartColorVariance.A * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * angleVariance - particle->ColorA) * countDown;

			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * angleVariance;
			angleVariance = 1.0f - ((float)random.NextDouble() * 2.0f);
			particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * angleVariance - particle->SizeX) * countDown;
		}
	}
}
