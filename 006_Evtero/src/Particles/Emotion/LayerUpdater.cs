using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
  /// <summary>
  /// Updater for layers whose particles move in a straight line and fade colour channels G and B
  /// and size X over their life.
  /// </summary>
  public class LayerUpdater1146936 : LayerUpdater
  {
    /// <summary>
    /// The layer's byte buffer is read as an array of this struct, so the buffer stride must match
    /// this size.
    /// </summary>
    public override int ParticleSize => Marshal.SizeOf(typeof(Particle1146888));
    public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
    {
      // Converts the frame time from milliseconds to seconds. For example, 16 ms gives 0.016 s,
      // which every rate below is multiplied by.
      float time = frameTime * 0.001f;
      // Pins the managed buffer so the struct pointers stay valid while particles are read and
      // written in place.
      fixed (byte* particlesData = layer.ParticlesData)
      {
        Particle1146888* particles = (Particle1146888*) particlesData;
        // Update particles
        for (int i = 0; i < layer.ParticlesCount; i++)
          if (!StepParticle(layer.Emitter, &particles[i], time))
          {
            // A dead particle is replaced by the last live one, so removal is O(1) but particle
            // order is not kept.
            layer.ParticlesCount--;
            particles[i] = particles[layer.ParticlesCount];
            // Stay on particle
            i--;
            continue;
          }
        // Emit particles
        Emitter description = layer.Emitter;
        EmitterContext[] emitterContexts = layer.EmitterContexts;
        // The limit is capped to the buffer capacity so emission never writes past the end of the
        // buffer.
        uint particleCount = (uint) description.ParticleLimit;
        if (particleCount > layer.Capacity)
          particleCount = layer.Capacity;
        float emissionRate = description.EmissionRate;
        // A rate of zero or less turns emission off and also keeps the emit loop from spinning
        // forever.
        if (emissionRate > 0)
          for (int emitterIndex = 0; emitterIndex < layer.EmittersCount; emitterIndex++)
          {
            // The context is a copy, so every path below writes it back to keep the updated
            // timers.
            EmitterContext context = emitterContexts[emitterIndex];
            float elapsedTime = context.ElapsedTime += time;
            // A duration of -1 means the emitter never stops. Otherwise, elapsed time keeps
            // growing but no new particles are made.
            if (description.Duration != -1 && elapsedTime > description.Duration)
            {
              emitterContexts[emitterIndex] = context;
              continue;
            }
            // EmitCount holds the seconds left over from earlier frames that were too short to
            // emit. For example, with a rate of 0.05 s, a carried 0.02 and a 0.1 s frame give 0.12
            // s, which emits two particles and carries 0.02.
            float secToEmit = context.EmitCount + time;
            // EmissionRate is used as seconds per particle, so a smaller value emits more
            // particles.
            while (secToEmit >= emissionRate && layer.ParticlesCount < particleCount)
            {
              secToEmit -= emissionRate;
              // The new particle is built directly in the first free slot. It only counts as live
              // once the count is raised.
              InitParticle(random, layer, ref context.Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
              // The particle is aged by the time left after its emit moment, which spreads
              // particles made in one frame along their path. If it dies at once, the slot is left
              // free and the next particle overwrites it.
              if (StepParticle(description, &particles[layer.ParticlesCount], secToEmit))
                layer.ParticlesCount++;
            }
            // Only reached when the particle limit stopped the loop. The backlog is cut to less
            // than one interval so no burst follows when slots free up. For example, 0.37 % 0.05
            // leaves 0.02.
            if (secToEmit >= emissionRate)
              secToEmit %= emissionRate;
            context.EmitCount = secToEmit;
            emitterContexts[emitterIndex] = context;
          }
      }
    }

    /// <summary>
    /// Returns false once the remaining life drops below zero. The caller then drops the particle.
    /// </summary>
    protected unsafe bool StepParticle(Emitter description, Particle1146888* particle, float timeInSeconds)
    {
      // Life counts down in seconds, and a particle with exactly zero life left still survives
      // this step.
      particle->LifeTime -= timeInSeconds;
      if (particle->LifeTime < 0)
        return false;
      Vector2D acceleration = Vector2D.Zero;
      particle->Direction.X += acceleration.X * timeInSeconds;
      particle->Direction.Y += acceleration.Y * timeInSeconds;
      // Velocity is updated before position, so the position uses the new velocity.
      particle->Position.X += particle->Direction.X * timeInSeconds;
      particle->Position.Y += particle->Direction.Y * timeInSeconds;
      // Colour and size change linearly, at rates fixed when the particle is made.
      particle->ColorG += particle->DeltaColorG * timeInSeconds;
      particle->ColorB += particle->DeltaColorB * timeInSeconds;
      particle->SizeX += particle->DeltaSizeX * timeInSeconds;
      return true;
    }

    /// <summary>
    /// Fills every field the step reads. The order of random draws fixes the result for a given
    /// seed, so reordering changes the output.
    /// </summary>
    protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1146888* particle)
    {
      particle->EmitPosition.X = position.X;
      particle->EmitPosition.Y = position.Y;
      Emitter description = layer.Emitter;
      // Position
      {
        // random1 * 2 - 1 maps [0, 1) to [-1, 1), giving an offset of up to the variance on either
        // side.
        float random1 = (float) random.NextDouble();
        // The spawn point is taken relative to origin before the transform is applied.
        float x = description.PositionVariance.X * (random1 * 2 - 1) + description.EmitterPosition.X - origin.X;
        float random2 = (float) random.NextDouble();
        float y = description.PositionVariance.Y * (random2 * 2 - 1) + description.EmitterPosition.Y - origin.Y;
        // Only the 2x2 linear part of the transform is applied, so it can rotate, scale or skew
        // but adds no translation.
        particle->Position.X = transform.A * x + transform.B * y;
        particle->Position.Y = transform.C * x + transform.D * y;
      }
      // Direction
      {
        // random2 is in (-1, 1], so the angle varies by up to AngleVariance degrees on either
        // side.
        float random2 = 1 - (float) random.NextDouble() * 2;
        float angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * random2);
        float x = MathHelper.Cos(angle);
        float y = MathHelper.Sin(angle);
        // The unit direction is transformed like the position, so scale or skew in the transform
        // also changes the speed.
        particle->Direction.X = transform.A * x + transform.B * y;
        particle->Direction.Y = transform.C * x + transform.D * y;
      }
      // Speed
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Speed scales the transformed unit direction into a velocity in units per second.
        float speed = description.Speed + description.SpeedVariance * random2;
        particle->Direction.X *= speed;
        particle->Direction.Y *= speed;
      }
      // Lifetime variance only adds time, from 0 up to just under LifeTimeVariance, unlike the
      // symmetric variances.
      particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();
      // The reciprocal is used to turn each start-to-end difference into a rate per second.
      float invLifeTime = 1 / particle->LifeTime;
      ColorF startColor = description.StartColor;
      ColorF endColor = description.EndColor;

      // Color G
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->ColorG = startColor.G + description.StartColorVariance.G * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // The rate is chosen so the value reaches the randomised end at death. For example, a
        // start of 1, an end of 0 and a 2 s life give -0.5 per second.
        particle->DeltaColorG = (endColor.G + description.EndColorVariance.G * random2 - particle->ColorG) * invLifeTime;
      }

      // Color B
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->ColorB = startColor.B + description.StartColorVariance.B * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaColorB = (endColor.B + description.EndColorVariance.B * random2 - particle->ColorB) * invLifeTime;
      }

      // Size X
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * random2 - particle->SizeX) * invLifeTime;
      }

    }

  }
  /// <summary>
  /// Same emission as above, but the particles fade colour channels G and A and size X.
  /// </summary>
  public class LayerUpdater1212472 : LayerUpdater
  {
    public override int ParticleSize => Marshal.SizeOf(typeof(Particle1212424));
    public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
    {
      // Converts milliseconds to seconds. For example, 33 ms gives 0.033 s.
      float time = frameTime * 0.001f;
      fixed (byte* particlesData = layer.ParticlesData)
      {
        Particle1212424* particles = (Particle1212424*) particlesData;
        // Update particles
        for (int i = 0; i < layer.ParticlesCount; i++)
          if (!StepParticle(layer.Emitter, &particles[i], time))
          {
            layer.ParticlesCount--;
            // Swap-remove: the last live particle fills the hole and the count shrinks.
            particles[i] = particles[layer.ParticlesCount];
            // Stay on particle
            i--;
            continue;
          }
        // Emit particles
        Emitter description = layer.Emitter;
        EmitterContext[] emitterContexts = layer.EmitterContexts;
        // Capped so emission never writes beyond the buffer.
        uint particleCount = (uint) description.ParticleLimit;
        if (particleCount > layer.Capacity)
          particleCount = layer.Capacity;
        float emissionRate = description.EmissionRate;
        if (emissionRate > 0)
          for (int emitterIndex = 0; emitterIndex < layer.EmittersCount; emitterIndex++)
          {
            EmitterContext context = emitterContexts[emitterIndex];
            float elapsedTime = context.ElapsedTime += time;
            // A duration of -1 means the emitter never stops. Past the duration, only the elapsed
            // time is stored.
            if (description.Duration != -1 && elapsedTime > description.Duration)
            {
              emitterContexts[emitterIndex] = context;
              continue;
            }
            // Leftover seconds from earlier frames are added to this frame's time.
            float secToEmit = context.EmitCount + time;
            while (secToEmit >= emissionRate && layer.ParticlesCount < particleCount)
            {
              secToEmit -= emissionRate;
              InitParticle(random, layer, ref context.Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
              // Ages the new particle by the leftover time. If it dies at once, the count is not
              // raised and the slot is reused.
              if (StepParticle(description, &particles[layer.ParticlesCount], secToEmit))
                layer.ParticlesCount++;
            }
            // When the limit was hit, the backlog is reduced to below one interval.
            if (secToEmit >= emissionRate)
              secToEmit %= emissionRate;
            context.EmitCount = secToEmit;
            emitterContexts[emitterIndex] = context;
          }
      }
    }

    protected unsafe bool StepParticle(Emitter description, Particle1212424* particle, float timeInSeconds)
    {
      particle->LifeTime -= timeInSeconds;
      if (particle->LifeTime < 0)
        return false;
      Vector2D acceleration = Vector2D.Zero;
      particle->Direction.X += acceleration.X * timeInSeconds;
      particle->Direction.Y += acceleration.Y * timeInSeconds;
      particle->Position.X += particle->Direction.X * timeInSeconds;
      particle->Position.Y += particle->Direction.Y * timeInSeconds;
      particle->ColorG += particle->DeltaColorG * timeInSeconds;
      particle->ColorA += particle->DeltaColorA * timeInSeconds;
      particle->SizeX += particle->DeltaSizeX * timeInSeconds;
      return true;
    }

    protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1212424* particle)
    {
      particle->EmitPosition.X = position.X;
      particle->EmitPosition.Y = position.Y;
      Emitter description = layer.Emitter;
      // Position
      {
        float random1 = (float) random.NextDouble();
        float x = description.PositionVariance.X * (random1 * 2 - 1) + description.EmitterPosition.X - origin.X;
        float random2 = (float) random.NextDouble();
        float y = description.PositionVariance.Y * (random2 * 2 - 1) + description.EmitterPosition.Y - origin.Y;
        particle->Position.X = transform.A * x + transform.B * y;
        particle->Position.Y = transform.C * x + transform.D * y;
      }
      // Direction
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * random2);
        float x = MathHelper.Cos(angle);
        float y = MathHelper.Sin(angle);
        particle->Direction.X = transform.A * x + transform.B * y;
        particle->Direction.Y = transform.C * x + transform.D * y;
      }
      // Speed
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float speed = description.Speed + description.SpeedVariance * random2;
        particle->Direction.X *= speed;
        particle->Direction.Y *= speed;
      }
      particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();
      float invLifeTime = 1 / particle->LifeTime;
      ColorF startColor = description.StartColor;
      ColorF endColor = description.EndColor;

      // Color G
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->ColorG = startColor.G + description.StartColorVariance.G * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // The rate reaches the end value exactly when LifeTime reaches zero.
        particle->DeltaColorG = (endColor.G + description.EndColorVariance.G * random2 - particle->ColorG) * invLifeTime;
      }

      // Color A
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->ColorA = startColor.A + description.StartColorVariance.A * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * random2 - particle->ColorA) * invLifeTime;
      }

      // Size X
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * random2 - particle->SizeX) * invLifeTime;
      }

    }

  }
  /// <summary>
  /// Particles move in a straight line, turn, resize and advance an animation frame.
  /// </summary>
  public class LayerUpdater5505080 : LayerUpdater
  {
    public override int ParticleSize => Marshal.SizeOf(typeof(Particle5505032));
    public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
    {
      // Milliseconds to seconds.
      float time = frameTime * 0.001f;
      fixed (byte* particlesData = layer.ParticlesData)
      {
        Particle5505032* particles = (Particle5505032*) particlesData;
        // Update particles
        for (int i = 0; i < layer.ParticlesCount; i++)
          if (!StepParticle(layer.Emitter, &particles[i], time))
          {
            layer.ParticlesCount--;
            // Swap-remove. The moved particle is stepped on the next pass of the same index.
            particles[i] = particles[layer.ParticlesCount];
            // Stay on particle
            i--;
            continue;
          }
        // Emit particles
        Emitter description = layer.Emitter;
        EmitterContext[] emitterContexts = layer.EmitterContexts;
        // Capped so emission stays inside the buffer.
        uint particleCount = (uint) description.ParticleLimit;
        if (particleCount > layer.Capacity)
          particleCount = layer.Capacity;
        float emissionRate = description.EmissionRate;
        if (emissionRate > 0)
          for (int emitterIndex = 0; emitterIndex < layer.EmittersCount; emitterIndex++)
          {
            EmitterContext context = emitterContexts[emitterIndex];
            float elapsedTime = context.ElapsedTime += time;
            // A duration of -1 means endless emission.
            if (description.Duration != -1 && elapsedTime > description.Duration)
            {
              emitterContexts[emitterIndex] = context;
              continue;
            }
            float secToEmit = context.EmitCount + time;
            while (secToEmit >= emissionRate && layer.ParticlesCount < particleCount)
            {
              secToEmit -= emissionRate;
              InitParticle(random, layer, ref context.Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
              // Aged by the leftover time. A particle that dies at once is not kept.
              if (StepParticle(description, &particles[layer.ParticlesCount], secToEmit))
                layer.ParticlesCount++;
            }
            // Drops the backlog when the limit blocked emission.
            if (secToEmit >= emissionRate)
              secToEmit %= emissionRate;
            context.EmitCount = secToEmit;
            emitterContexts[emitterIndex] = context;
          }
      }
    }

    protected unsafe bool StepParticle(Emitter description, Particle5505032* particle, float timeInSeconds)
    {
      particle->LifeTime -= timeInSeconds;
      if (particle->LifeTime < 0)
        return false;
      Vector2D acceleration = Vector2D.Zero;
      particle->Direction.X += acceleration.X * timeInSeconds;
      particle->Direction.Y += acceleration.Y * timeInSeconds;
      particle->Position.X += particle->Direction.X * timeInSeconds;
      particle->Position.Y += particle->Direction.Y * timeInSeconds;
      particle->Rotate += particle->DeltaRotate * timeInSeconds;
      particle->SizeX += particle->DeltaSizeX * timeInSeconds;
      // Frame grows without limit here, so any wrapping to the frame count happens where it is
      // read.
      particle->Frame += timeInSeconds * particle->FrameSpeed;
      return true;
    }

    protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle5505032* particle)
    {
      particle->EmitPosition.X = position.X;
      particle->EmitPosition.Y = position.Y;
      Emitter description = layer.Emitter;
      // Position
      {
        float random1 = (float) random.NextDouble();
        float x = description.PositionVariance.X * (random1 * 2 - 1) + description.EmitterPosition.X - origin.X;
        float random2 = (float) random.NextDouble();
        float y = description.PositionVariance.Y * (random2 * 2 - 1) + description.EmitterPosition.Y - origin.Y;
        particle->Position.X = transform.A * x + transform.B * y;
        particle->Position.Y = transform.C * x + transform.D * y;
      }
      // Direction
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * random2);
        float x = MathHelper.Cos(angle);
        float y = MathHelper.Sin(angle);
        particle->Direction.X = transform.A * x + transform.B * y;
        particle->Direction.Y = transform.C * x + transform.D * y;
      }
      // Speed
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float speed = description.Speed + description.SpeedVariance * random2;
        particle->Direction.X *= speed;
        particle->Direction.Y *= speed;
      }
      particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();
      float invLifeTime = 1 / particle->LifeTime;
      // Size X
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * random2 - particle->SizeX) * invLifeTime;
      }
      // Rotate
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->Rotate = description.StartRotate + description.StartRotateVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Rotation moves linearly from the start value to a randomised end value over the
        // particle's life.
        particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * random2 - particle->Rotate) * invLifeTime;
      }
      // Frame
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // The start frame and frame speed are varied symmetrically by up to their variances.
        particle->Frame = description.StartFrame + description.StartFrameVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Frame speed is in frames per second and is not scaled by the lifetime.
        particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * random2;
      }

    }

  }
  /// <summary>
  /// Particles accelerate radially and tangentially about the local origin, fade alpha, resize and
  /// turn.
  /// </summary>
  public class LayerUpdater1441880 : LayerUpdater
  {
    public override int ParticleSize => Marshal.SizeOf(typeof(Particle1441864));
    public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
    {
      float time = frameTime * 0.001f;
      fixed (byte* particlesData = layer.ParticlesData)
      {
        Particle1441864* particles = (Particle1441864*) particlesData;
        // Update particles
        for (int i = 0; i < layer.ParticlesCount; i++)
          if (!StepParticle(layer.Emitter, &particles[i], time))
          {
            layer.ParticlesCount--;
            particles[i] = particles[layer.ParticlesCount];
            // Stay on particle
            i--;
            continue;
          }
        // Emit particles
        Emitter description = layer.Emitter;
        EmitterContext[] emitterContexts = layer.EmitterContexts;
        // Capped so emission stays inside the buffer.
        uint particleCount = (uint) description.ParticleLimit;
        if (particleCount > layer.Capacity)
          particleCount = layer.Capacity;
        float emissionRate = description.EmissionRate;
        if (emissionRate > 0)
          for (int emitterIndex = 0; emitterIndex < layer.EmittersCount; emitterIndex++)
          {
            EmitterContext context = emitterContexts[emitterIndex];
            float elapsedTime = context.ElapsedTime += time;
            // A duration of -1 means endless emission.
            if (description.Duration != -1 && elapsedTime > description.Duration)
            {
              emitterContexts[emitterIndex] = context;
              continue;
            }
            float secToEmit = context.EmitCount + time;
            while (secToEmit >= emissionRate && layer.ParticlesCount < particleCount)
            {
              secToEmit -= emissionRate;
              InitParticle(random, layer, ref context.Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
              // Aged by the leftover time. A particle that dies at once is not kept.
              if (StepParticle(description, &particles[layer.ParticlesCount], secToEmit))
                layer.ParticlesCount++;
            }
            // Drops the backlog when the limit blocked emission.
            if (secToEmit >= emissionRate)
              secToEmit %= emissionRate;
            context.EmitCount = secToEmit;
            emitterContexts[emitterIndex] = context;
          }
      }
    }

    protected unsafe bool StepParticle(Emitter description, Particle1441864* particle, float timeInSeconds)
    {
      particle->LifeTime -= timeInSeconds;
      if (particle->LifeTime < 0)
        return false;
      Vector2D acceleration = Vector2D.Zero;
      // At exactly the origin there is no radial direction to normalise, so the particle gets no
      // acceleration this step.
      if (particle->Position.X != 0 || particle->Position.Y != 0)
      {
        // Position is already relative to the origin and transformed, so the radial direction
        // points away from the emitter's origin.
        Vector2D.Normalize(ref particle->Position, out Vector2D radial);
        // (y, -x) is the radial direction turned a quarter turn clockwise. A positive
        // TangentialAccel pushes that way.
        var tangential = new Vector2D(radial.Y, -radial.X);
        radial.X *= particle->RadialAccel;
        radial.Y *= particle->RadialAccel;
        tangential.X *= particle->TangentialAccel;
        tangential.Y *= particle->TangentialAccel;
        acceleration.X = radial.X + tangential.X;
        acceleration.Y = radial.Y + tangential.Y;
      }
      // Acceleration changes the velocity first, and the new velocity then moves the position.
      particle->Direction.X += acceleration.X * timeInSeconds;
      particle->Direction.Y += acceleration.Y * timeInSeconds;
      particle->Position.X += particle->Direction.X * timeInSeconds;
      particle->Position.Y += particle->Direction.Y * timeInSeconds;
      particle->ColorA += particle->DeltaColorA * timeInSeconds;
      particle->Rotate += particle->DeltaRotate * timeInSeconds;
      particle->SizeX += particle->DeltaSizeX * timeInSeconds;
      return true;
    }

    protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1441864* particle)
    {
      particle->EmitPosition.X = position.X;
      particle->EmitPosition.Y = position.Y;
      Emitter description = layer.Emitter;
      // Position
      {
        float random1 = (float) random.NextDouble();
        float x = description.PositionVariance.X * (random1 * 2 - 1) + description.EmitterPosition.X - origin.X;
        float random2 = (float) random.NextDouble();
        float y = description.PositionVariance.Y * (random2 * 2 - 1) + description.EmitterPosition.Y - origin.Y;
        particle->Position.X = transform.A * x + transform.B * y;
        particle->Position.Y = transform.C * x + transform.D * y;
      }
      // Direction
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * random2);
        float x = MathHelper.Cos(angle);
        float y = MathHelper.Sin(angle);
        particle->Direction.X = transform.A * x + transform.B * y;
        particle->Direction.Y = transform.C * x + transform.D * y;
      }
      // Radial and tangential acceleration
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Each particle gets its own acceleration values, varied by up to the variance either way.
        particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * random2;
      }
      // Lifetime variance only adds, from 0 up to just under the variance.
      particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();
      float invLifeTime = 1 / particle->LifeTime;
      ColorF startColor = description.StartColor;
      ColorF endColor = description.EndColor;
      // Color A
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->ColorA = startColor.A + description.StartColorVariance.A * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * random2 - particle->ColorA) * invLifeTime;
      }
      // Size X
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * random2 - particle->SizeX) * invLifeTime;
      }
      // Rotate
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->Rotate = description.StartRotate + description.StartRotateVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * random2 - particle->Rotate) * invLifeTime;
      }

    }

  }
  /// <summary>
  /// Same behaviour as the updater above and the same particle struct, but the initial direction is
  /// also scaled by a random speed.
  /// </summary>
  public class LayerUpdater1441912 : LayerUpdater
  {
    public override int ParticleSize => Marshal.SizeOf(typeof(Particle1441864));
    public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
    {
      // Milliseconds to seconds.
      float time = frameTime * 0.001f;
      fixed (byte* particlesData = layer.ParticlesData)
      {
        Particle1441864* particles = (Particle1441864*) particlesData;
        // Update particles
        for (int i = 0; i < layer.ParticlesCount; i++)
          if (!StepParticle(layer.Emitter, &particles[i], time))
          {
            layer.ParticlesCount--;
            // Swap-remove. The index is revisited so the moved particle is stepped too.
            particles[i] = particles[layer.ParticlesCount];
            // Stay on particle
            i--;
            continue;
          }
        // Emit particles
        Emitter description = layer.Emitter;
        EmitterContext[] emitterContexts = layer.EmitterContexts;
        // Capped so emission stays inside the buffer.
        uint particleCount = (uint) description.ParticleLimit;
        if (particleCount > layer.Capacity)
          particleCount = layer.Capacity;
        float emissionRate = description.EmissionRate;
        if (emissionRate > 0)
          for (int emitterIndex = 0; emitterIndex < layer.EmittersCount; emitterIndex++)
          {
            EmitterContext context = emitterContexts[emitterIndex];
            float elapsedTime = context.ElapsedTime += time;
            // A duration of -1 means endless emission.
            if (description.Duration != -1 && elapsedTime > description.Duration)
            {
              emitterContexts[emitterIndex] = context;
              continue;
            }
            float secToEmit = context.EmitCount + time;
            while (secToEmit >= emissionRate && layer.ParticlesCount < particleCount)
            {
              secToEmit -= emissionRate;
              InitParticle(random, layer, ref context.Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
              // Aged by the leftover time. A particle that dies at once is not kept.
              if (StepParticle(description, &particles[layer.ParticlesCount], secToEmit))
                layer.ParticlesCount++;
            }
            // Drops the backlog when the limit blocked emission.
            if (secToEmit >= emissionRate)
              secToEmit %= emissionRate;
            context.EmitCount = secToEmit;
            emitterContexts[emitterIndex] = context;
          }
      }
    }

    protected unsafe bool StepParticle(Emitter description, Particle1441864* particle, float timeInSeconds)
    {
      particle->LifeTime -= timeInSeconds;
      if (particle->LifeTime < 0)
        return false;
      Vector2D acceleration = Vector2D.Zero;
      // The radial direction is undefined at the origin, so acceleration stays zero there.
      if (particle->Position.X != 0 || particle->Position.Y != 0)
      {
        Vector2D.Normalize(ref particle->Position, out Vector2D radial);
        // Tangential is radial turned a quarter turn clockwise.
        var tangential = new Vector2D(radial.Y, -radial.X);
        radial.X *= particle->RadialAccel;
        radial.Y *= particle->RadialAccel;
        tangential.X *= particle->TangentialAccel;
        tangential.Y *= particle->TangentialAccel;
        acceleration.X = radial.X + tangential.X;
        acceleration.Y = radial.Y + tangential.Y;
      }
      particle->Direction.X += acceleration.X * timeInSeconds;
      particle->Direction.Y += acceleration.Y * timeInSeconds;
      particle->Position.X += particle->Direction.X * timeInSeconds;
      particle->Position.Y += particle->Direction.Y * timeInSeconds;
      particle->ColorA += particle->DeltaColorA * timeInSeconds;
      particle->Rotate += particle->DeltaRotate * timeInSeconds;
      particle->SizeX += particle->DeltaSizeX * timeInSeconds;
      return true;
    }

    protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1441864* particle)
    {
      particle->EmitPosition.X = position.X;
      particle->EmitPosition.Y = position.Y;
      Emitter description = layer.Emitter;
      // Position
      {
        float random1 = (float) random.NextDouble();
        float x = description.PositionVariance.X * (random1 * 2 - 1) + description.EmitterPosition.X - origin.X;
        float random2 = (float) random.NextDouble();
        float y = description.PositionVariance.Y * (random2 * 2 - 1) + description.EmitterPosition.Y - origin.Y;
        particle->Position.X = transform.A * x + transform.B * y;
        particle->Position.Y = transform.C * x + transform.D * y;
      }
      // Direction
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * random2);
        float x = MathHelper.Cos(angle);
        float y = MathHelper.Sin(angle);
        particle->Direction.X = transform.A * x + transform.B * y;
        particle->Direction.Y = transform.C * x + transform.D * y;
      }
      // Speed
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Sets the starting velocity. Radial and tangential acceleration then bend it each step.
        float speed = description.Speed + description.SpeedVariance * random2;
        particle->Direction.X *= speed;
        particle->Direction.Y *= speed;
      }
      // Radial and tangential acceleration
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * random2;
      }
      particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();
      // The reciprocal spreads each start-to-end difference evenly over the lifetime.
      float invLifeTime = 1 / particle->LifeTime;
      ColorF startColor = description.StartColor;
      ColorF endColor = description.EndColor;

      // Color A
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->ColorA = startColor.A + description.StartColorVariance.A * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * random2 - particle->ColorA) * invLifeTime;
      }

      // Size X
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * random2 - particle->SizeX) * invLifeTime;
      }

      // Rotate
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->Rotate = description.StartRotate + description.StartRotateVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * random2 - particle->Rotate) * invLifeTime;
      }

    }

  }
}
